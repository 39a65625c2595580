/*
 * Describes one enumerated device by its path, type, display name and per-type instance number,
 * all fixed at construction; comparison between identifiers rests on the path alone.
 */
using System;

namespace Welsaro.Components.Tasks.Delay.Model
{
    internal class MuseDeviceIdentifier
    {
        public MuseDeviceIdentifier(string devPath, MuseDeviceType devType, string devTypeName, int devTypeInstance)
        {
            type = devType;
            path = devPath;
            typeName = devTypeName;
            typeInstance = devTypeInstance;
        }

        #region Internal data
        private string path;
        private MuseDeviceType type;
        private int typeInstance;
        private string typeName;
        #endregion

        #region Properties

        public MuseDeviceType DeviceType
        {
            get { return type; }
        }

        public string DevicePath
        {
            get { return path; }
        }

        public string DeviceTypeName
        {
            get { return typeName; }
        }

        /// <summary>
        /// As set by EnumerateMuseDevices, this is the zero-based position among devices of the
        /// same type, counted in enumeration order.
        /// </summary>
        public int DeviceTypeInstance
        {
            get { return typeInstance; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Compares paths with the culture-sensitive CompareTo and ignores type, name and instance;
        /// a null argument gives false.
        /// </summary>
        public bool DeviceEquals(MuseDeviceIdentifier id)
        {
            if (id == null)
                return false;
            return (path.CompareTo(id.path) == 0);
        }

        #endregion

        #region Overridden methods

        public override string ToString()
        {
            // Instance 0 shows the bare name; a second Muse Mini, instance 1, shows as Muse
            // Mini[1].
            if (typeInstance > 0)
                return string.Format("{0}[{1}]", typeName, typeInstance);
            else
                return typeName;
        }

        #endregion
    }
}
