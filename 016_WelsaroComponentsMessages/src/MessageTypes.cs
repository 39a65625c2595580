/*
 * Identifies the kind of each message. Each message class passes one member to its base
 * constructor: the Bluetooth event classes pass HYDRA_BLUETOOTH_EVENT and NOMAD_BLUETOOTH_EVENT,
 * and the work-order result passes WORK_ORDER_RESULT. Values are implicit from 0 in declaration
 * order.
 */
namespace Welsaro.Components.Messages
{
    public enum MessageTypes
    {
        ACTIVE_ITEM_STARTED,
        ACTIVE_ITEM_FINISHED,
        AUDIO_CYCLE_STARTED,
        AUDIO_CYCLE_FINISHED,
        AUDIO_CYCLE_SUMMARY_RESULT,
        AUDIO_CYCLE_DETAILED_RESULT,
        AUDIO_VERIFICATION,
        AUDIO_EVALUATION,
        BATTERY_CHARGE,
        BLUETOOTH_DEVICE_STATE,
        CALL_CONTROL_DEVICE_RX,
        CALL_CONTROL_DEVICE_TX,
        CALL_CONTROL_DEVICE_STATE,
        CALL_CONTROL_EVENT,
        CDR_RESULT_MESSAGE,
        CLIENT_CALL_RESULT,
        CORRELATION_RESULT,
        DELAY_RESULT,
        DELAY_CYCLE_STATS,
        HFP_CONNECT_STATUS,
        HFP_DIAL_STATUS,
        HFP_ANSWER_STATUS,
        HFP_TERMINATE_CALL_STATUS,
        HFP_DISCONNECT_STATUS,
        NETWORK_OPERATOR,
        NETWORK_OPERATOR_STATUS,
        NETWORK_REGISTRATION,
        REMOTE_DEVICE_SIGNAL,
        REMOTE_DEVICE_BATTERY,
        REMOTE_DEVICE_SERVICE,
        REMOTE_DEVICE_ROAM,
        RF_AVG_DATA,
        PTT_ERROR,
        PTT_EVENT,
        SERVER_CALL_RESULT,
        SIGNAL_QUALITY,
        TASK_COMPLETED,
        TASK_STARTED,
        USER_EVENT_MESSAGE,
        USER_NOTES_MESSAGE,
        PTT_TPT_LATENCY,
        PTT_PTH_LATENCY,
        P863_SUMMARY_RESULT,
        P863_DETAIL_RESULT,
        P862_SUMMARY_RESULT,
        P862_DETAIL_RESULT,
        CALL_RESULT_WITH_CDR,
        WORK_ORDER_RESULT,
        HYDRA_BLUETOOTH_EVENT,
        CALL_PERFORMANCE_STATUS,
        /// <summary>
        /// Adding new members at the end leaves the numeric values of the existing ones unchanged.
        /// </summary>
        NOMAD_BLUETOOTH_EVENT
    }
}
