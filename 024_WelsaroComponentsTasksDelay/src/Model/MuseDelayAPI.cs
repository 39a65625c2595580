using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welsaro.Components.Tasks.Delay.Model
{
    /// <summary>
    /// Wraps one native device handle; every instance method passes that handle to the native
    /// library, so they need a successful Open first.
    /// </summary>
    internal class MuseDelayAPI : IDisposable
    {
        /// <summary>
        /// Caps the enumeration buffers: device types and paths are read for at most this many
        /// devices.
        /// </summary>
        public const int MaxDevices = 25;
        /// <summary>
        /// Width in characters of each device path slot in the enumeration buffer, terminator
        /// included.
        /// </summary>
        public const int MaxPathLength = 256;

        #region Properties

        /// <summary>
        /// Static and reassigned by every constructor, so all instances share whichever logger was
        /// created last; the static file-based MeasureDelay creates it if no instance exists yet.
        /// </summary>
        protected static ILog LogTo
        {
            get; private set;
        }

        #endregion

        [DllImport("MuseDeviceEnum.dll", EntryPoint = "FindMuseDevices", CharSet = CharSet.Unicode)]
        private static extern int FindMuseDevices(char[] devPath, int pathLength, int[] devType, int maxDev);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseOpen", CharSet = CharSet.Unicode)]
        private static extern System.IntPtr MuseOpen(string devPath, MuseDeviceType deviceType);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseClose")]
        private static extern void MuseClose(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseGetChirpFileDuration")]
        private static extern int MuseGetChirpFileDuration();

        [DllImport("dmuHelper.dll", EntryPoint = "MuseLoadFirmware", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseLoadFirmware(System.IntPtr muse, string firmwareFile);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseSetLEDState")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseSetLEDState(System.IntPtr muse, int channel, byte state);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseSetMDMState")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseSetMDMState(System.IntPtr muse, int channel, [MarshalAs(UnmanagedType.I1)] bool state);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseSetInputLevel")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseSetInputLevel(System.IntPtr muse, int channel, byte level);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseSetOutputLevel")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseSetOutputLevel(System.IntPtr muse, int channel, byte level);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseInitializeMeasurement")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool MuseInitializeMeasurement(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseMeasureDelay")]
        private static extern void MuseMeasureDelay(System.IntPtr muse, int srcChan, int dstChan, int measurementCount, int spacing, double threshold, MeasurementMethod method, int minDelay);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseMeasureDelayFromFile", CharSet = CharSet.Unicode)]
        private static extern void MuseMeasureDelayFromFile(
            string filePath,
            int spacing,
            int measurementCount,
            double threshold,
            // ReSharper disable once FlagArgument
            MeasurementMethod method,
            // ReSharper disable once IdentifierTypo
            int minDelay,
            ref DelayMeasurement result
            );

        [DllImport("dmuHelper.dll", EntryPoint = "MuseGetMeasurementProgress")]
        private static extern int MuseGetMeasurementProgress(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseCancelMeasurement")]
        private static extern void MuseCancelMeasurement(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseClearMeasurementProgress")]
        private static extern void MuseClearMeasurementProgress(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseGetMeasurementResult")]
        private static extern void MuseGetMeasurementResult(System.IntPtr muse, ref DelayMeasurement result);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseGetWindowThreshold")]
        private static extern double MuseGetWindowThreshold(System.IntPtr muse);

        [DllImport("dmuHelper.dll", EntryPoint = "MuseSetWindowThreshold")]
        private static extern void MuseSetWindowThreshold(System.IntPtr muse, double value);

        /// <summary>
        /// Layout must match the native result struct field for field; reordering or retyping a
        /// field corrupts every value read back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct DelayMeasurement
        {
            // Noise level
            public double noiseFloorDb;

            // Signal level
            public double signalDb;

            // List of measured delays in picoseconds
            public System.IntPtr delaysPtr;

            // The number of measurements in the delaysPtr array
            public int measurementCount;

            // Status of the last completed measurement
            public DelayMeasurementStatus status;
        }

        /// <summary>
        /// Lets the device-based and file-based paths share the pinning and copy-back logic in the
        /// private GetMeasurementResult.
        /// </summary>
        private delegate void GetMeasurementResultMethod(ref DelayMeasurement result);

        /// <summary>
        /// Recorded on Open and used by LoadFirmware to choose the firmware file.
        /// </summary>
        private MuseDeviceType deviceType;

        // Handle to the Muse Device
        private System.IntPtr handle;

        #region Constructor

        public MuseDelayAPI()
        {
            // The trailing space is part of the logger name, matching the name used by the static
            // MeasureDelay.
            LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
        }

        #endregion

        #region Properties

        public double WindowThreshold
        {
            // Passes the current handle even when none is open; callers must Open first.
            get { return MuseGetWindowThreshold(handle); }
            set { MuseSetWindowThreshold(handle, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Only closes the device; calling it twice is harmless because Close checks the handle.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        // Find and enumerate all connected Muse devices
        public static List<MuseDeviceIdentifier> EnumerateMuseDevices()
        {
            var devices = new List<MuseDeviceIdentifier>();

            /*
             * The following code looks and acts strangely, and for good reason.
             * This code was adapted from code built for Muse 6 to work with
             * the C# wrapper around the Muse driver dll (MuseDeviceEnum.dll).
             * To better ease the conversion problem, the bulk of the code
             * remained unchanged.  A better approach would be to re-write this
             * code to be more natural in .NET, but for the moment at least, the
             * oddities will remain.
             */

            int maxPathsBytes = MaxDevices * MaxPathLength;
            // Flat buffer of MaxDevices slots of MaxPathLength chars each: 25 * 256 = 6400 chars.
            char[] devPath = new char[maxPathsBytes];
            int[] devType = new int[MaxDevices];

            // The native call fills devPath and devType and returns how many devices it found.
            int numDevices = FindMuseDevices(devPath, MaxPathLength, devType, MaxDevices);

            int pathNdx = 0, currPathNdx;
            // One counter per device type 1 to 6, giving each device its instance number within
            // its type.
            uint[] numDevsByType = new uint[6];

            // Each device takes MaxPathLength consecutive characters in devPath
            for (int i = 0; i < numDevices; i++)
            {
                MuseDeviceType thisDevType = (MuseDeviceType)devType[i];
                // Only types 1 to 6 index numDevsByType; anything else is skipped before the
                // switch and the index below.
                if ((int)thisDevType <= 0 || (int)thisDevType > 6)
                {
                    pathNdx += MaxPathLength;
                    continue;
                }

                // Finds the terminating zero within this slot; if there is none the whole 256
                // chars are kept.
                for (currPathNdx = 0; currPathNdx < MaxPathLength; currPathNdx++)
                {
                    if (devPath[pathNdx + currPathNdx] == 0)
                        break;
                }
                string pathStr = new string(devPath, pathNdx, currPathNdx);
                // Advances to the next device's slot; a skipped device advances it before
                // continuing.
                pathNdx += MaxPathLength;
                string devTypeStr = null;
                switch (thisDevType)
                {
                    case MuseDeviceType.MuseClassic:
                        devTypeStr = "Muse Classic";
                        break;
                    case MuseDeviceType.MuseTI:
                        devTypeStr = "Muse-TI";
                        break;
                    case MuseDeviceType.MuseMini:
                        devTypeStr = "Muse Mini";
                        break;
                    case MuseDeviceType.MuseBT:
                        devTypeStr = "Muse-BT";
                        break;
                    case MuseDeviceType.WelsaroME:
                        devTypeStr = "Welsaro ME";
                        break;
                    case MuseDeviceType.Nomad:
                        devTypeStr = "Nomad";
                        break;

                    // 0 and unknown default cases left out since we don't get here if it's either (because continue executes if it is)
                }
                // Types are 1-based and the counters 0-based, e.g. type 3 uses numDevsByType[2].
                int index = (int)thisDevType - 1;
                // The first device of each type gets instance 0, the next 1, and so on.
                devices.Add(new MuseDeviceIdentifier(pathStr, thisDevType, devTypeStr, (int)numDevsByType[index]));
                numDevsByType[index]++;
            }
            return devices;
        }

        // Open a specific Muse device, using a MuseDeviceIdentifier
        public bool Open(MuseDeviceIdentifier deviceId)
        {
            // Reopening releases the previous handle first so it is not leaked.
            if (handle != System.IntPtr.Zero)
                Close();
            deviceType = deviceId.DeviceType;
            handle = MuseOpen(deviceId.DevicePath, deviceId.DeviceType);
            // A zero handle means the open failed; the stored handle stays zero in that case.
            return (handle != System.IntPtr.Zero);
        }

        // Close the device, if one is open
        public void Close()
        {
            if (handle != System.IntPtr.Zero)
            {
                MuseClose(handle);
                // Clearing the handle makes Close idempotent and lets Open tell whether a device
                // is held.
                handle = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Only MuseClassic and WelsaroME have a firmware file here (the delay firmware that
        /// LibExtractor writes out); every other type returns false without calling the native
        /// loader.
        /// </summary>
        public bool LoadFirmware()
        {
            string filename = null;
            switch (deviceType)
            {
                case MuseDeviceType.MuseClassic:
                    filename = string.Format(@"{0}\MuseDelayFW.bin", LibExtractor.LOCAL_DIRECTORY);
                    break;
                case MuseDeviceType.WelsaroME:
                    filename = string.Format(@"{0}\MuseUniDelayFW.bin", LibExtractor.LOCAL_DIRECTORY);
                    break;
            }
            // Short-circuit: the native loader is called only when a file was chosen.
            return ((filename != null) && MuseLoadFirmware(handle, filename));
        }

        // Turn on or off an LED, Valid states are 0 (off) and 1 (on)
        // This only really applies to Muse Classic
        public bool SetLED(int channel, byte state)
        {
            return MuseSetLEDState(handle, channel, state);
        }

        // Enables or disables the MDM switch for a specific channel
        public bool SetMDM(int channel, bool enable)
        {
            return MuseSetMDMState(handle, channel, enable);
        }

        // Sets the 0.25dB input attenuation level for the specified channel.
        // Valid atten values are 0-72
        // This only really applies to Muse Classic
        // This function returns false if the specified value was out of range
        // Note that newer versions of the Muse Classic firmware layer 1dB gain
        // resison on top of 0.25dB resolution adjustment, making overall gain
        // of 100dB in total.
        // Note that some Muse-TI firmware versions ignores the gain and resets
        // to neutral gain when attempting to take measurements. This problem
        // is consistent with Muse-TI FW 1.10 and FW 1.11.
        public bool SetInputLevel(int channel, byte level)
        {
            return MuseSetInputLevel(handle, channel, level);
        }

        // Sets the 0.25dB output attenuation level for the specified channel
        // Valid atten values are 0-72
        // This only really applies to Muse Classic
        // This function return false if the specified value was out of range
        // Note that newer versions of the Muse Classic firmware layer 1dB gain
        // resison on top of 0.25dB resolution adjustment, making overall gain
        // of 100dB in total.
        // Note that some Muse-TI firmware versions ignores the gain and resets
        // to neutral gain when attempting to take measurements. This problem
        // is consistent with Muse-TI FW 1.10 and FW 1.11.
        public bool SetOutputLevel(int channel, byte level)
        {
            return MuseSetOutputLevel(handle, channel, level);
        }

        // Returns the duration of the chirp file.
        // Returns 0 if the file wasn't found
        public static int GetChirpDuration()
        {
            return MuseGetChirpFileDuration();
        }

        // Prepares the device for running delay measurements.
        public bool InitializeMeasurement()
        {
            return MuseInitializeMeasurement(handle);
        }

        // Actually runs the delay measurement.
        // This function blocks while running the measurement and will not return until
        // the measurement has completed, regardless of success.
        public void MeasureDelay(
            int srcChan,
            int dstChan,
            int measurementCount,
            int spacing,
            double threshold,
            MeasurementMethod method,
            // ReSharper disable once IdentifierTypo
            int minimumDelay)
        {
            // Blocks until the native measurement finishes or is cancelled; progress must be
            // polled from another thread.
            MuseMeasureDelay(handle, srcChan, dstChan, measurementCount, spacing, threshold, method, minimumDelay);
        }

        // The file-based measurement method is the same in all ways from the device-based implemented
        // above except that it does not require a MUSE device handle and therefore does not require
        // a device to run.  This version of the function runs the delay measurement to take in an existing
        // TDR file and compute the delay.
        public static DelayMeasurementResult MeasureDelay(
            string filePath,
            int measurementCount,
            int spacing,
            double threshold,
            MeasurementMethod method,
            // ReSharper disable once IdentifierTypo
            int minimumDelay)
        {
            // Static method, so the logger may not exist yet if no instance was ever constructed.
            if (LogTo == null)
                LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(MuseDelayAPI)));
            LogTo.InfoFormat("DELAY PARAMETERS => filePath:{0}, measurementCount:{1}, spacing:{2}, threshold:{3}, method:{4}, minimumDelay:{5}", filePath, measurementCount, spacing, threshold, method, minimumDelay);
            // No device handle is used; the result is filled in straight from the file.
            return GetMeasurementResult((ref DelayMeasurement mr) => MuseMeasureDelayFromFile(filePath, spacing, measurementCount, threshold, method, minimumDelay, ref mr), measurementCount);
        }

        // Gets the measurement result of the last delay measurement.
        public DelayMeasurementResult GetMeasurementResult(int measurementCount)
        {
            // Returns the last device measurement; measurementCount must not exceed what the
            // native side was asked for, or the buffer is too small.
            return GetMeasurementResult((ref DelayMeasurement mr) => MuseGetMeasurementResult(handle, ref mr), measurementCount);
        }

        // Resets the measurement progress
        public void ResetProgress()
        {
            MuseClearMeasurementProgress(handle);
        }

        // Gets the progress of an ongoing measurement.
        // Returns the completion percentage as an int.  This will range from 0 - 100.
        public int GetProgress()
        {
            return MuseGetMeasurementProgress(handle);
        }

        // Cancels the current measurement.
        public void CancelMeasurement()
        {
            MuseCancelMeasurement(handle);
        }

        /* Local methods */

        private static DelayMeasurementResult GetMeasurementResult(GetMeasurementResultMethod getResult, int measurementCount)
        {
            // The managed array is the result buffer the native code writes into, sized to the
            // caller's count; with a count of 0 it is empty.
            var delays = new double[measurementCount];
            // Pinned so the GC cannot move the array while native code holds its address.
            var pinnedDelays = GCHandle.Alloc(delays, GCHandleType.Pinned);

            // measurementCount tells the native side how many doubles delaysPtr can take.
            var measurementResult = new DelayMeasurement { measurementCount = measurementCount, delaysPtr = pinnedDelays.AddrOfPinnedObject() };
            getResult(ref measurementResult);

            // Freed only on normal return; if getResult throws, the array stays pinned.
            pinnedDelays.Free();

            return new DelayMeasurementResult
            {
                Delays = delays,
                NoiseFloorDb = measurementResult.noiseFloorDb,
                SignalDb = measurementResult.signalDb,
                Status = measurementResult.status
            };
        }

        #endregion
    }
}
