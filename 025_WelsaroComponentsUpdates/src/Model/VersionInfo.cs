/*
 * Holds the four version numbers that XmlSerializer reads from and writes to the version info XML
 * file.
 */
using System;

namespace Welsaro.Components.Updates.Model
{
    [Serializable]
    public class VersionInfo
    {
        #region Properties
    
        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public int BuildVersion { get; set; }

        public int RevisionVersion { get; set; }

        #endregion
    }
}
