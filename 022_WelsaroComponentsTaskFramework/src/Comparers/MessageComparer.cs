/*
 * Orders messages by the DateTime in their headers, earliest first, so lists and sorted
 * collections of messages run in time order; null messages sort before any non-null one.
 */
namespace Welsaro.Components.TaskFramework.Comparers
{
    using System.Collections.Generic;

    using Welsaro.Components.Messages;

    public class MessageComparer : IComparer<IMessage>
    {
        private const int X_LESS_THAN_Y = -1;
        private const int X_EQUALS_Y = 0;
        private const int X_GREATER_THAN_Y = 1;

        public int Compare(IMessage x, IMessage y)
        {
            // Two nulls compare equal, and a null x against a non-null y gives -1, so every null
            // lands at the front of an ascending sort.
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

            // Compare both times
            return (System.DateTime.Compare(x.Header.DateTime, y.Header.DateTime));
        }
    }
}
