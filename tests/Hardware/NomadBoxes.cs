using System;
using System.Collections.Generic;
using Miroria.Components.Hardware.Source;
using Miroria.Components.Shared;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Tests.Hardware
{
    /// <summary>
    /// The stand-in's boxes, opened once for the whole run as the program opens them at its start. A
    /// LandLine box can't be closed, and every opening keeps its event waits on Mono's thread pool,
    /// each holding a pool thread; opening the boxes again and again starves the pool until the
    /// channels' event callbacks no longer run.
    /// </summary>
    internal static class NomadBoxes
    {
        private static readonly Lazy<Dictionary<DeviceIdentifier, IAudioDevice>> Opened = new Lazy<Dictionary<DeviceIdentifier, IAudioDevice>>(() =>
        {
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = FirmwareExtractor.OutputDirectory;
            try
            {
                return NomadDeviceFactory.Create(true, true);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        });

        public static Dictionary<DeviceIdentifier, IAudioDevice> Devices
        {
            get { return Opened.Value; }
        }
    }
}
