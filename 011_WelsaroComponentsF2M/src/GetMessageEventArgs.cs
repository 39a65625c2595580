/*
 * Carries one GetMessage, set once in the constructor, as read-only event data.
 */
using System;

namespace Welsaro.Components.F2M
{
	internal class GetMessageEventArgs : EventArgs
	{
		readonly GetMessage _getMessage;
		internal GetMessageEventArgs(GetMessage eventMessage)
		{
			_getMessage = eventMessage;
		}

		internal GetMessage GetMessage
		{
			get { return _getMessage; }
		}
	}
}
