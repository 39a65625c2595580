/*
 * Extracts the text that follows the first '[' in a string, cut at the next bracket of either
 * kind. It returns an empty string on any failure.
 */
using System;

namespace Welsaro.Components.Messages
{
    public static class ValueExtractor
    {
        /// <summary>
        /// Extracts value from string between first set of brackets.
        /// </summary>
        public static string ExtractValueBetweenBrackets(string message)
        {
            try
            {
                if (!(message.Contains("[") && message.Contains("]")))
                {
                    return string.Empty;
                }

                int start = message.IndexOf('[');
                // Empty pieces are removed, so "x[12]y" gives "12", while "[]y" gives "y" and
                // "]a[b" gives "b". A null message throws inside the try and ends up as an empty
                // string.
                string[] values = message.Substring(start).Split(new char[] { '[', ']' },
                    StringSplitOptions.RemoveEmptyEntries);
                if (values.Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return values[0];
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
