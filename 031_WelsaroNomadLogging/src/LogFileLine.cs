/*
 * Wraps one raw log line with the message MessageFactory builds from it and that message's header
 * timestamp, all fixed at construction.
 */
using System;

using Welsaro.Components.Messages;

namespace Welsaro.Nomad.Logging
{
    public class LogFileLine
    {
        public DateTime TimeStamp { get; private set; }

        public string Line { get; private set; }

        public IMessage Message { get; private set; }

        public LogFileLine(string line)
        {
            IMessage message = MessageFactory.CreateMessage(line);

            this.TimeStamp = message.Header.DateTime;
            this.Line = line;
            this.Message = message;
        }
    }
}
