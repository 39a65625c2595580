/*
 * Wraps one EventMessage, fixed at construction, so it can travel as event data.
 */
using System;

namespace Welsaro.Components.F2M
{
	internal class EventMessageEventArgs : EventArgs
	{
		readonly EventMessage _eventMessage;
		internal EventMessageEventArgs(EventMessage eventMessage)
		{
			_eventMessage = eventMessage;
		}

		internal EventMessage EventMessage
		{
			get { return _eventMessage; }
		}
	}
}
