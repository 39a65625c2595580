/*
 * Turns one comma-separated line into a typed message. The first seven fields are the six header
 * columns and the type name. Header fields that fail to parse fall back to defaults, while an
 * unknown type name throws. The remaining fields are joined back into one payload string and
 * handed to the constructor chosen by the type, which parses its own layout. Lines with fewer than
 * seven fields, and types with no case, yield null.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Welsaro.Components.Messages.Classes;
using Welsaro.Components.Messages.DatumBase;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.Messages.PTT;

namespace Welsaro.Components.Messages
{
    public static class MessageFactory
    {
        /// <summary>
        /// Shared en-US culture, used here and by message constructors such as
        /// MOSSummaryResultBaseMessage for explicit parsing.
        /// </summary>
        public static readonly CultureInfo EnglishUnitedStates = new CultureInfo("en-US");

        public static IMessage CreateMessage(string line)
        {
            // Sets the calling thread's culture to en-US and leaves it set. Number parsing here
            // and in the message constructors called below, which use Parse without a culture,
            // therefore reads "." as the decimal point. The change persists for later
            // culture-sensitive code on the same thread.
            Thread.CurrentThread.CurrentCulture = EnglishUnitedStates;

            var segments = line.Split(',');
            // Seven is the six header columns plus the type name, and shorter lines give null
            // rather than throwing.
            if (segments.Length < 7)
                return null;

            // The parameterless constructor sets TaskID from CurrentTaskId, but TaskID is
            // overwritten below. An unparseable task field therefore gives 0, not the current
            // task.
            var header = new MessageHeader();
            var channelIndexValid = uint.TryParse(segments[0], out var channelIndex);

            // The format matches MessageHeader.ToString, including the colon before milliseconds.
            // The retry passes a null provider, which means the current culture, already set to
            // en-US above.
            var dateTimeValid = DateTime.TryParseExact(segments[1], @"MM/dd/yyyy HH:mm:ss:fff", EnglishUnitedStates, DateTimeStyles.None, out var dateTime);
            if(!dateTimeValid)
                dateTimeValid = DateTime.TryParseExact(segments[1], @"MM/dd/yyyy HH:mm:ss:fff", null, DateTimeStyles.None, out dateTime);

            // bool.TryParse accepts the "True"/"False" text that MessageHeader.ToString writes, in
            // any letter case.
            var gpsValidValid = bool.TryParse(segments[2], out var gpsValid);
            var latValid = double.TryParse(segments[3], out var lat);
            var lonValid = double.TryParse(segments[4], out var lon);
            var taskValid = uint.TryParse(segments[5], out var task);

            // Each header field falls back to its default (0, false or default DateTime) when its
            // column does not parse, so a damaged header does not stop the message from being
            // built.
            header.ChannelIndex = (uint)(channelIndexValid ? channelIndex : 0);
            header.DateTime = dateTimeValid ? dateTime : default(DateTime);
            header.IsGPSValid = gpsValidValid ? gpsValid : false;
            header.GPSLat = latValid ? lat : 0;
            header.GPSLon = lonValid ? lon : 0;
            header.TaskID = (uint)(taskValid ? task : 0);
            // Unlike the header fields, an unrecognized type name throws ArgumentException here
            // instead of returning null. Enum.Parse also accepts a numeric string.
            var messageType = (MessageTypes)Enum.Parse(typeof(MessageTypes), segments[6]);

            // Rejoins everything after the type name with commas to restore the payload. For
            // example, segments "DELAY_RESULT","3","1","42.50","0","10","1","20" give
            // "3,1,42.50,0,10,1,20". A line of exactly seven fields gives an empty payload.
            var sb = new StringBuilder();
            for (var index = 7; index < segments.Length; index++)
            {
                sb.Append(segments[index]);
                if (index != segments.Length - 1)
                    sb.Append(',');
            }

            switch (messageType)
            {
                // These two types take no payload, so any fields after the type name are ignored.
                case MessageTypes.ACTIVE_ITEM_STARTED:
                    return new ActiveItemStartedMessage(header);
                case MessageTypes.ACTIVE_ITEM_FINISHED:
                    return new ActiveItemFinishedMessage(header);
                case MessageTypes.AUDIO_CYCLE_STARTED:
                    return new AudioCycleStartedMessage(header, sb.ToString());
                case MessageTypes.AUDIO_EVALUATION:
                    return new AudioEvaluationMessage(header, sb.ToString());
                case MessageTypes.AUDIO_VERIFICATION:
                    return new AudioVerificationMessage(header, sb.ToString());
                case MessageTypes.BATTERY_CHARGE:
                    return new BatteryChargeMessage(header, sb.ToString());
                case MessageTypes.BLUETOOTH_DEVICE_STATE:
                    return new BluetoothDeviceStateMessage(header, sb.ToString());
                case MessageTypes.CALL_CONTROL_DEVICE_RX:
                    return new CallControlDeviceMessageRX(header, sb.ToString());
                case MessageTypes.CALL_CONTROL_DEVICE_STATE:
                    return new CallControlDeviceStateMessage(header, sb.ToString());
                case MessageTypes.CALL_CONTROL_DEVICE_TX:
                    return new CallControlDeviceMessageTX(header, sb.ToString());
                case MessageTypes.CALL_CONTROL_EVENT:
                    return new CallControlEventMessage(header, sb.ToString());
                case MessageTypes.CALL_RESULT_WITH_CDR:
                    return new CallResultWithCDRMessage(header, sb.ToString());
                case MessageTypes.CDR_RESULT_MESSAGE:
                    return new CDRResultMessage(header, sb.ToString());
                case MessageTypes.CLIENT_CALL_RESULT:
                    return new ClientCallResultMessage(header, sb.ToString());
                case MessageTypes.CORRELATION_RESULT:
                    return new CorrelationResultMessage(header, sb.ToString());
                case MessageTypes.DELAY_CYCLE_STATS:
                    return new DelayCycleStatsMessage(header, sb.ToString());
                case MessageTypes.DELAY_RESULT:
                    return new DelayResultMessage(header, sb.ToString());
                case MessageTypes.HFP_ANSWER_STATUS:
                    return new HFP.HfpAnswerStatusMessage(header, sb.ToString());
                case MessageTypes.HFP_CONNECT_STATUS:
                    return new HFP.HfpConnectStatusMessage(header, sb.ToString());
                case MessageTypes.HFP_DIAL_STATUS:
                    return new HFP.HfpDialStatusMessage(header, sb.ToString());
                case MessageTypes.HFP_DISCONNECT_STATUS:
                    return new HFP.HfpDisconnectStatusMessage(header, sb.ToString());
                case MessageTypes.HFP_TERMINATE_CALL_STATUS:
                    return new HFP.HfpTerminateCallStatusMessage(header, sb.ToString());
                case MessageTypes.NETWORK_OPERATOR:
                    return new NetworkOperatorMessage(header, sb.ToString());
                case MessageTypes.NETWORK_OPERATOR_STATUS:
                    return new NetworkOperatorStatusMessage(header, sb.ToString());
                case MessageTypes.NETWORK_REGISTRATION:
                    return new NetworkRegistrationMessage(header, sb.ToString());
                // Two type names map to one class here and in the next case, so both names parse
                // the same payload layout.
                case MessageTypes.P862_DETAIL_RESULT:
                case MessageTypes.AUDIO_CYCLE_DETAILED_RESULT:
                    return new P862DetailResultMessage(header, sb.ToString());
                case MessageTypes.P862_SUMMARY_RESULT:
                case MessageTypes.AUDIO_CYCLE_SUMMARY_RESULT:
                    return new P862SummaryResultMessage(header, sb.ToString());
                case MessageTypes.P863_DETAIL_RESULT:
                    return new P863DetailResultMessage(header, sb.ToString());
                case MessageTypes.P863_SUMMARY_RESULT:
                    return new P863SummaryResultMessage(header, sb.ToString());
                case MessageTypes.PTT_ERROR:
                    return new PTT.PTTErrorMessage(header, sb.ToString());
                case MessageTypes.PTT_EVENT:
                    return new PTT.PTTEventMessage(header, sb.ToString());
                case MessageTypes.PTT_TPT_LATENCY:
                    return new PTT.TPTLatencyMessage(header, sb.ToString());
                case MessageTypes.PTT_PTH_LATENCY:
                    return new PTT.PTHLatencyMessage(header, sb.ToString());
                case MessageTypes.REMOTE_DEVICE_BATTERY:
                    return new RemoteDeviceBatteryMessage(header, sb.ToString());
                case MessageTypes.REMOTE_DEVICE_SIGNAL:
                    return new RemoteDeviceSignalMessage(header, sb.ToString());
                case MessageTypes.REMOTE_DEVICE_SERVICE:
                    return new RemoteDeviceServiceMessage(header, sb.ToString());
                case MessageTypes.REMOTE_DEVICE_ROAM:
                    return new RemoteDeviceRoamMessage(header, sb.ToString());
                case MessageTypes.RF_AVG_DATA:
                    return new RFAvgDataMessage(header, sb.ToString());
                case MessageTypes.SERVER_CALL_RESULT:
                    return new ServerCallResultMessage(header, sb.ToString());
                case MessageTypes.SIGNAL_QUALITY:
                    return new SignalQualityMessage(header, sb.ToString());
                case MessageTypes.TASK_COMPLETED:
                    return new TaskCompletedMessage(header, sb.ToString());
                case MessageTypes.TASK_STARTED:
                    return new TaskStartedMessage(header, sb.ToString());
                case MessageTypes.USER_EVENT_MESSAGE:
                    return new UserEventMessage(header, sb.ToString());
                case MessageTypes.USER_NOTES_MESSAGE:
                    return new UserNotesMessage(header, sb.ToString());
                case MessageTypes.WORK_ORDER_RESULT:
                    return new WorkOrderResultMessage(header, sb.ToString());
                case MessageTypes.HYDRA_BLUETOOTH_EVENT:
                    return new HydraBTMessage(header, sb.ToString());
                case MessageTypes.NOMAD_BLUETOOTH_EVENT:
                    return new NomadBTMessage(header, sb.ToString());
                // Types that parse as MessageTypes but have no case here give null, the same as a
                // short line.
                default:
                    return null;
            }
        }
    }
}
