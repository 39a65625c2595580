/*
 * Immutable DNIS and ANI pair used as one entry in the session's directory list.
 */
using System;

namespace Welsaro.Components.ConnectionAssistant.Model
{
    public class DirectoryListing
    {
        public DirectoryListing(String dnis, String ani)
        {
            DNIS = dnis;
            ANI = ani;
        }
        public String DNIS { get; private set; }
        public String ANI { get; private set; }
        
        /// <summary>
        /// Joins the two values with a hyphen, so DNIS 5551231234 and ANI 42 give "5551231234-42".
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0}-{1}", DNIS, ANI);
        }
    }
}
