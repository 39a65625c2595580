/*
 * Base for device event messages, whose GetString text starts with "EVENT", plus an EventArgs
 * wrapper that carries one such message. Subclasses prefix their own fields with base.GetString().
 */
using System;

namespace Welsaro.Components.BTModule
{
    public abstract class EventMessage:Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "EVENT");
        }

    }

    internal class EventMessageEventArgs:System.EventArgs
    {
        private readonly EventMessage _eventMessage;

        internal EventMessageEventArgs(EventMessage eventMessage)
        {
            _eventMessage = eventMessage;
        }

        internal EventMessage EventMessage
        {
            get
            {
                return _eventMessage;
            }
        }
    }
}
