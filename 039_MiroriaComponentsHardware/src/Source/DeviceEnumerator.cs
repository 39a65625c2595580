using System;
using System.Runtime.InteropServices;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Shared;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// The device enumerator enumerates the CaddX device(s) attached to the machine.  Its methods are static so the
    /// the calling code can enumerate the devices without having to create an instance of this class.
    /// </summary>
    public class DeviceEnumerator
    {
        #region Internal Definitions -------------------------------------------
        /// <summary>
        /// This is the maximum number of CaddX devices that can be connected to the PC at the same time.
        /// </summary>
        private const Int32 MaxDevCount = 10;

        /// <summary>
        /// This is the total length of the device path buffer, in characters.
        /// </summary>
        private const int MaxPath = 256;

        /// <summary>
        /// The interface number used by the Hydra and LandLine devices.
        /// </summary>
        private const uint DefaultVendorIfhidNumber = 4;

        /// <summary>
        /// The interface number used by the Kraken device.
        /// </summary>
        private const uint KrakenIfhidNumber = 6;
        #endregion

        #region DLL Enumeration and Initialization -----------------------------
        /// <summary>
        /// The native call fills devPath with one fixed slot of pathLength characters per device
        /// and devType with one entry per device, and returns how many devices it found.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int EnumerateDevices(
            char[] devPath,
            int pathLength,
            int[] devType,
            int maxDev);

        /// <summary>
        /// Returns an identifier for each recognised device, in the order the native enumeration
        /// reported them.
        /// </summary>
        public static DeviceIdentifier[] EnumerateDevices()
        {
            // The path buffer and type array must both be sized for MaxDevCount devices, or the
            // native call could write past them.
            char[] devicePaths = GetDevPathList();
            var devTypeList = new int[MaxDevCount];
            return DeviceIdentifier.CreateDeviceList(
                EnumerateDevices(devicePaths, DeviceEnumerator.MaxPath, devTypeList, DeviceEnumerator.MaxDevCount), devicePaths,
                devTypeList, DeviceEnumerator.MaxPath).ToArray();
        }
        #endregion

        /// <summary>
        /// This method instantiates the device instance buffer for enumeration.
        /// </summary>
        /// <returns></returns>
        public static char[] GetDevPathList()
        {
            // One MaxPath slot per device: 256 * 10 = 2560 characters.
            return new char[MaxPath * DeviceEnumerator.MaxDevCount];
        }

        /// <summary>
        /// Picks the interface number by device type; a VID_PID_UNKNOWN device takes on the hint
        /// type and is resolved again.
        /// </summary>
        public static IDevice GetDeviceInterface(DeviceIdentifier deviceId, DeviceType hint = DeviceType.None)
        {
            switch(deviceId.DeviceType)
            {
                case DeviceType.Hydra:
                    return new NomadDevice(DefaultVendorIfhidNumber);
                case DeviceType.Kraken:
                    return new NomadDevice(KrakenIfhidNumber, DeviceType.Kraken);
                case DeviceType.LandLine:
                    return new NomadDevice(DefaultVendorIfhidNumber, DeviceType.LandLine);
                // The hint overwrites the identifier's type, so the caller's DeviceIdentifier is
                // changed. A NONE hint falls through to null on the second pass.
                case DeviceType.VidPidNotSet:
                    deviceId.SetDeviceType(hint);
                    return GetDeviceInterface(deviceId);
                // Muse, Nomad and other classes get no interface here, so callers must handle
                // null.
                default:
                    return null;
            }
        }
    }

}
