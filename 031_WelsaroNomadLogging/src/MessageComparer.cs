/*
 * Orders messages by header timestamp for List.Sort: two nulls are equal, a null sorts before any
 * message, and otherwise DateTime.Compare decides, so earlier messages come first. Equal
 * timestamps compare as 0, leaving their relative order to the sort.
 */
using System;
using System.Collections.Generic;

using Welsaro.Components.Messages;

namespace Welsaro.Nomad.Logging
{
    public class MessageComparer : IComparer<IMessage>
    {
        #region Private Constants

        private const int X_LESS_THAN_Y = -1;
        private const int X_EQUALS_Y = 0;
        private const int X_GREATER_THAN_Y = 1;

        #endregion Private Constants

        #region IComparer Implementation

        public int Compare(IMessage x, IMessage y)
        {
            if (x == null && y == null)
                return (X_EQUALS_Y);

            if (x == null)
                return (X_LESS_THAN_Y);

            if (y == null)
                return (X_GREATER_THAN_Y);


            return (DateTime.Compare(x.Header.DateTime, y.Header.DateTime));
        }

        #endregion IComparer Implementation       
    }
}
