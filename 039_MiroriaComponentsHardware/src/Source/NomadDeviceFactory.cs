/*
 * Builds the set of initialized audio devices attached to the machine. It can first extract
 * firmware files, then asks DeviceEnumerator for the attached identifiers and turns each one into
 * a device through Create, which picks a Bluetooth or landline model by device type. Each device
 * is constructed and initialized before it is added to the result. If any device fails, the
 * devices already built are disposed and the exception is rethrown, so a caller gets either every
 * device or none.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Shared;

namespace Miroria.Components.Hardware.Source
{
    public class NomadDeviceFactory
    {
        private static readonly log4net.ILog LogTo = log4net.LogManager.GetLogger(typeof(NomadDeviceFactory).Name);

        /// <summary>
        /// Builds and initializes all the known devices returning a Dictionary of devices and their associated identifiers.
        /// </summary>
        /// <param name="extractFirmware"></param>
        /// <param name="replaceExistingFirmware"></param>
        /// <returns></returns>
        [MethodTimer.Time]
        public static Dictionary<DeviceIdentifier, IAudioDevice> Create(bool extractFirmware, bool replaceExistingFirmware)
        {
            if (extractFirmware)
            {
                // When UAC is not enabled an extraction failure propagates out of Create; when it
                // is enabled the failure is only logged and device enumeration still goes ahead.
                if (!SharedCompnentInfo.Instance.IsUacEnabled)
                {
                    FirmwareExtractor.ExtractFirmwareFiles(replaceExistingFirmware);
                }
                else
                {
                    try
                    {
                        FirmwareExtractor.ExtractFirmwareFiles(replaceExistingFirmware);
                    }
                    catch (Exception e)
                    {
                        LogTo.Error("Error copying the firmware files", e);
                    }
                }
            }

            // Keyed by the identifier objects the enumerator returns; a device type that
            // Create(DeviceIdentifier) does not handle is added with a null value rather than
            // skipped.
            Dictionary<DeviceIdentifier, IAudioDevice> result = new Dictionary<DeviceIdentifier, IAudioDevice>();

            foreach (var dev in DeviceEnumerator.EnumerateDevices())
            {
                try
                {
                    result.Add(dev, Create(dev));
                }
                catch(Exception ex)
                {
                    // The device that failed never reached the dictionary, so only earlier, fully
                    // initialized devices are disposed here; a failing Dispose is logged and the
                    // loop carries on with the rest.
                    foreach (var created in result.Values)
                    {
                        var disposable = created as IDisposable;
                        if (disposable != null)
                        {
                            try
                            {
                                disposable.Dispose();
                            }
                            catch (Exception disposeEx)
                            {
                                LogTo.Error("Error releasing an initialized device", disposeEx);
                            }
                        }
                    }
                    throw ex;
                }
            }

            return result;
        }

        /// <summary>
        /// Switches on the device type and creates the correct model of device.
        /// </summary>
        /// <param name="devID"></param>
        /// <returns></returns>
        public static IAudioDevice Create(DeviceIdentifier devID)
        {
            IAudioDevice dev = null;

            // The Muse types, WelsaroME, Kraken and Hydra all become NomadBluetoothDevice and only
            // LandLine becomes a landline device; None, Nomad, AudioHub and VidPidNotSet match no
            // case and return null.
            switch (devID.DeviceType)
            {
                case Miroria.Components.Shared.DeviceType.MuseBT:
                case Miroria.Components.Shared.DeviceType.MuseClassic:
                case Miroria.Components.Shared.DeviceType.MuseMini:
                case Miroria.Components.Shared.DeviceType.MuseTI:
                case Miroria.Components.Shared.DeviceType.WelsaroME:
                case Miroria.Components.Shared.DeviceType.Kraken:
                case Miroria.Components.Shared.DeviceType.Hydra:
                    dev = CreateNomadDevice(devID);
                    break;
                case Miroria.Components.Shared.DeviceType.LandLine:
                    dev = CreateNomadLandLineDevice(devID);
                    break;
            }

            return dev;
        }

        /// <summary>
        /// Creates a specific NomadDevice.
        /// </summary>
        /// <param name="devId"></param>
        /// <returns></returns>
        [MethodTimer.Time]
        private static IAudioDevice CreateNomadDevice(DeviceIdentifier devId)
        {
            var result = new NomadBluetoothDevice(devId);

            if (result == null)
            {
                throw new Exception("Failed to create audio device");
            }

            // Initialize talks to the hardware and may throw; the exception reaches the caller,
            // which in the enumerating overload triggers disposal of the devices built before it.
            result.Initialize();

            return result;
        }

        /// <summary>
        /// Creates a specific NomadDevice.
        /// </summary>
        /// <param name="devId"></param>
        /// <returns></returns>
        [MethodTimer.Time]
        private static IAudioDevice CreateNomadLandLineDevice(DeviceIdentifier devId)
        {
            // The landline constructor already starts USB event watching, and its Initialize opens
            // the device, loads firmware and builds the landline channels before this method
            // returns.
            var result = new NomadLandLineDevice(devId);

            if (result == null)
            {
                throw new Exception("Failed to create audio device");
            }

            result.Initialize();

            return result;
        }
    }
}
