/*
 * PTT events covering calls, sessions, talk bursts, talk permits and targets, including failure
 * and timeout cases.
 */
namespace Welsaro.Components.Messages.PTT
{
    public enum PTTEvent
    {
        CALL_DROPPED,
        CALL_ENDED,
        PTT_DOWN,
        PTT_DOWN_FAILED,
        PTT_UP,
        PTT_UP_FAILED,
        SESSION_STARTED,
        SESSION_ENDED,
        TALK_BURST_ENDED,
        TALK_BURST_TIMEOUT,
        TALK_PERMIT_TIMEOUT,
        TALK_PERMITTED,
        TARGET_FIRST_PKT_RCVD,
        TARGET_SELECTED
    }
  }
