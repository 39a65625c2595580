/*
 * Orders messages by ascending UTC timestamp for sorting, and places null before any message.
 */
using System;
using System.Collections.Generic;

using Welsaro.Components.Messages;

namespace Welsaro.Components.OLSClient
{
    internal class AudioMessageComparer : IComparer<MOSSummaryResultBaseMessage>
    {
        private const int X_LESS_THAN_Y = -1;
        private const int X_EQUALS_Y = 0;
        private const int X_GREATER_THAN_Y = 1;

        public int Compare(MOSSummaryResultBaseMessage x, MOSSummaryResultBaseMessage y)
        {
            // Two nulls count as equal, which keeps the ordering consistent when a list holds
            // several nulls.
            if (x == null && y == null)
            {
                return X_EQUALS_Y;
            }

            if (x == null)
            {
                return X_LESS_THAN_Y;
            }

            if (y == null)
            {
                return X_GREATER_THAN_Y;
            }

            // DateTime.Compare looks only at ticks, so a message at 10:00 sorts before one at
            // 10:05.
            return DateTime.Compare(x.TimeStampUTC, y.TimeStampUTC);
        }
    }
}
