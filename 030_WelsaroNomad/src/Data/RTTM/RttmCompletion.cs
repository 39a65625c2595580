using System.Collections.Generic;
using Welsaro.Components.Messages;
using Welsaro.Nomad.Data.LoggingSessions.Completion;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// Outcome of completing a channel with its device's RF data: each call's messages with the
    /// RTTM reports taken during it, the state, and a message saying what is missing.
    /// </summary>
    public class RttmCompletion
    {
        public RttmCompletion()
        {
            CallMessages = new List<RttmCallMessages>();
            State = DataCompleterStatus.NotStarted;
            Message = string.Empty;
        }

        public DataCompleterStatus State { get; set; }

        public string Message { get; set; }

        public List<RttmCallMessages> CallMessages { get; private set; }
    }

    /// <summary>
    /// One call (or scored cycle) of a channel: its Nomad messages, its result and the RTTM
    /// reports of its time.
    /// </summary>
    public class RttmCallMessages
    {
        public RttmCallMessages()
        {
            NomadMessages = new List<IMessage>();
            RttmMessages = new List<RttmMessage>();
        }

        public List<IMessage> NomadMessages { get; private set; }

        public IMessage CallResultMessage { get; set; }

        public List<RttmMessage> RttmMessages { get; private set; }
    }
}
