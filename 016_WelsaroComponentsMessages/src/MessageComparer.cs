/*
 * Orders messages by header timestamp so a list can be sorted in time order.
 */
using System;
using System.Collections.Generic;

namespace Welsaro.Components.Messages
{
    public class MessageComparer : IComparer<IMessage>
    {
        const int X_LESS_THAN_Y = -1;
        const int X_EQUALS_Y = 0;
        const int X_GREATER_THAN_Y = 1;

        #region IComparer<IMessage> Members

        public int Compare(IMessage x, IMessage y)
        {
            // Null sorts before any message, and two nulls are equal. Messages with equal DateTime
            // compare as 0, so an unstable sort may reorder them.
            if ((x == null) && (y == null))
            {
                return X_EQUALS_Y;
            }
            else if (x == null)
            {
                return X_LESS_THAN_Y;
            }
            else if (y == null)
            {
                return X_GREATER_THAN_Y;
            }

            return DateTime.Compare(x.Header.DateTime, y.Header.DateTime);
        }

        #endregion
    }
}
