using System;

namespace Welsaro.Components.BTModule
{
    /// <summary>
    /// A message sent from a device as a response to a GET from the app
    /// </summary>
    public abstract class GetMessage :Message
    {
        /// <summary>
        /// Supplies the "GET" prefix that derived GetString overrides put in front of their own
        /// fields.
        /// </summary>
        public override string GetString()
        {
            return string.Format("{0}", "GET");
        }

    }

    /// <summary>
    /// Carries a GetMessage to event handlers; the reference is fixed at construction.
    /// </summary>
    internal class GetMessageEventArgs : System.EventArgs
    {
        private readonly GetMessage _getMessage;

        internal GetMessageEventArgs(GetMessage eventMessage)
        {
            _getMessage = eventMessage;
        }

        internal GetMessage GetMessage
        {
            get
            {
                return _getMessage;
            }
        }
    }
}
