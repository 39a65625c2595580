/*
 * Event data carrying message text, given directly or taken from a Message's GetString when built.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System;

    #endregion

    public class MessageStringEventArgs : EventArgs
    {
        private readonly string _messageString;

        public MessageStringEventArgs(
            string message)
        {
            _messageString = message;
        }

        internal MessageStringEventArgs(
            Message message)
        {
            // Text is fixed at construction; later changes to the message's properties do not show
            // here.
            _messageString = message.GetString();
        }

        public string MessageString
        {
            get { return _messageString; }
        }
    }
}
