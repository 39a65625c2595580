/*
 * Event arguments holding message text. The text is passed in directly or taken once from a
 * Message's GetString, so later changes to that message are not seen.
 */
using System;

namespace Welsaro.Components.BTModule
{
    public class MessageStringEventArgs:EventArgs
    {
        private readonly string _messageString;

        public MessageStringEventArgs(string message)
        {
            _messageString = message;
        }

        internal MessageStringEventArgs(Message message)
        {
            _messageString = message.GetString();
        }

        public string MessageString { get { return _messageString; } }
    }
}
