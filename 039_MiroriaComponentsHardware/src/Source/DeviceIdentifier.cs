using System.Collections.Generic;
using Miroria.Components.Shared;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// The CaddXDeviceIdentifier contains useful information about the CaddX device.
    /// </summary>
    public class DeviceIdentifier
    {
        /// <summary>
        /// The raw device type reported by the enumeration for a device without a known VID/PID.
        /// </summary>
        private const int VID_PID_UNKNOWN = 34323;

        #region Construction ---------------------------------------------------
        /// <summary>
        /// The CaddXDeviceIdentifier constructor.
        /// </summary>
        /// <param name="devPath"> The formal path to the device. </param>
        /// <param name="devType"> The device type (Muse or Mini). </param>
        public DeviceIdentifier(string devPath, DeviceType devType, string devTypeName, int devTypeInstance)
        {
            // The type instance is the zero-based count of earlier devices of the same type in
            // this enumeration.
            this.type = devType;
            this.path = devPath;
            this.typeName = devTypeName;
            this.typeInstance = devTypeInstance;
        }
        #endregion

        #region Public Methods -------------------------------------------------
        /// <summary>
        /// The CreateDeviceList creates the entire list of attached CaddX device(s) using the data returned from
        /// the enumeration routines.
        /// </summary>
        /// <param name="devCount">
        /// This is the total number of CaddX devices found by the enumeration.
        /// </param>
        /// <param name="devPath">
        /// This is an array of device path instances, one for each CaddX device found.
        /// </param>
        /// <param name="devType">
        /// This is an array of device types, one for each CaddX device found.
        /// </param>
        /// <param name="MaxPathLength"> The total length of the device path buffer. </param>
        /// <returns>
        /// A fully populated list of CaddX Device Identifier records is returned.
        /// </returns>
        public static List<DeviceIdentifier> CreateDeviceList(
            int devCount,
            char[] devPath,
            int[] devType,
            int MaxPathLength)
        {
            // Walks the native buffers and builds one identifier for each device whose type is
            // above NONE.
            List<DeviceIdentifier> deviceList = new List<DeviceIdentifier>();

            int length;
            int index = 0;
            // There was a hard limit on MUSE devices of 10, so besuring with one extra type for unknowns that becomes
            // 11.  There is no technical limit on the number of Nomad devices.
            int[] typeInstanceCount = new int[11];

            for (var deviceIndex = 0; deviceIndex < devCount; deviceIndex++)
            {
                DeviceType vt;
                // The native raw value 34323 cannot be cast straight to DeviceType, so it is
                // mapped to the VID_PID_UNKNOWN member here.
                if (devType[deviceIndex] == VID_PID_UNKNOWN)
                {
                    vt = DeviceType.VidPidNotSet;
                }
                else
                {
                    vt = (DeviceType)devType[deviceIndex];
                }

                // Entries at or below NONE are skipped, and the path index is still advanced past
                // their slot so later paths stay aligned.
                if (vt > DeviceType.None)
                {
                    // The path ends at the first null, or runs the full slot if no null is found:
                    // a 256-character slot with no terminator gives a 256-character string.
                    for (length = 0; length < MaxPathLength; length++)
                    {
                        if (devPath[index + length] == '\0')
                        {
                            break;
                        }
                    }

                    string novelString = new string(devPath, index, length);
                    // Each device owns a fixed MaxPathLength slot, so the next path starts one
                    // slot further on whatever this path's length was.
                    index += MaxPathLength;

                    // Add the device path and device type to the list.
                    string devTypeName = null;
                    switch (vt)
                    {
                        case DeviceType.MuseClassic:
                            devTypeName = "Muse Classic";
                            break;
                        case DeviceType.MuseTI:
                            devTypeName = "Muse-TI";
                            break;
                        case DeviceType.MuseMini:
                            devTypeName = "Muse Mini";
                            break;
                        case DeviceType.MuseBT:
                            devTypeName = "Muse-BT";
                            break;
                        case DeviceType.WelsaroME:
                            devTypeName = "Welsaro ME";
                            break;
                        case DeviceType.Nomad:
                            devTypeName = "Nomad";
                            break;
                        case DeviceType.AudioHub:
                            devTypeName = "AudioHub";
                            break;
                        case DeviceType.Hydra:
                            devTypeName = "Hydra";
                            break;
                        case DeviceType.Kraken:
                            devTypeName = "Kraken";
                            break;
                        case DeviceType.LandLine:
                            devTypeName = "LandLine";
                            break;
                        // A type not listed here leaves the name null.
                        case DeviceType.VidPidNotSet:
                            devTypeName = "No VID/PID";
                            break;
                    }

                    // The enum value indexes typeInstanceCount, so any type value of 11 or more
                    // would overflow the 11-entry array.
                    int deviceClass = (int)vt;
                    // The instance is taken before the increment, so the first device of each type
                    // gets 0, the second 1.
                    deviceList.Add(new DeviceIdentifier(novelString, vt, devTypeName, typeInstanceCount[deviceClass]));
                    typeInstanceCount[deviceClass]++;
                }
                else
                {
                    index += MaxPathLength;
                }
            }

            return deviceList;
        }

        /// <summary>
        /// The DeviceType property determines the device product type (ie. Muse or Mini).
        /// </summary>
        public DeviceType DeviceType => type;

        /// <summary>
        /// The DevicePath property returns the full native path to the device.
        /// </summary>
        public string DevicePath => path;

        /// <summary>
        /// The DeviceTypeName property returns the human readable name for the device.
        /// </summary>
        public string DeviceTypeName => typeName;

        /// <summary>
        /// The DeviceTypeInstance property determines the instance in the device type sequence (i.e. Muse A, Muse B,
        /// Mini A, Mini B, Mini C, etc.)
        /// </summary>
        public int DeviceTypeInstance => typeInstance;
        #endregion

        #region Comparison Methods ---------------------------------------------
        /// <summary>
        /// This compares two DeviceIdentifier's by doing a string compare on the PathStr.
        /// </summary>
        /// <param name="id"> The DeviceIdentifier with which to compare. </param>
        /// <returns> If true, then this identifier is equal to the given identifier. </returns>
        public bool DeviceEquals(DeviceIdentifier id)
        {
            // Equality rests only on the device path, with an ordinal-by-culture string compare.
            if (id == null) return false;
            return this.path.CompareTo(id.path) == 0;
        }
        #endregion

        /// <summary>
        /// This method allows updating of the device type after enumeration.
        /// </summary>
        /// <param name="devType">Device type.</param>
        internal void SetDeviceType(DeviceType devType)
        {
            // Used by DeviceEnumerator to replace VID_PID_UNKNOWN with a caller-supplied hint.
            this.type = devType;
        }

        #region Data Members ---------------------------------------------------
        /// <summary>
        /// This field is private; the DeviceType property is used to access this field.
        /// </summary>
        private DeviceType type;

        /// <summary>
        /// This field is private; the DevicePath property is used to access this field.
        /// </summary>
        private string path;

        private string typeName;

        private int typeInstance;
        #endregion
    }
}
