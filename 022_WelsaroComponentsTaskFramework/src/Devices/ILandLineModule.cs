using System;
using System.ComponentModel;
using Welsaro.Components.Messages;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Defines the logical LandLine device, providing control functionality for a phone call, etc.
    /// </summary>
    public interface ILandLineModule : ICallControlDevice, ILogicalDevice, INotifyPropertyChanged
    {
        ILandLineChannel LLChannel { get; set; }

        /// <summary>
        /// Separate from the inherited CCDeviceState; LLDeviceStateChanged reports changes to this
        /// one.
        /// </summary>
        LandLineDeviceState LLDeviceState { get; }

        Version SWVersion { get; }
        Version HWVersion { get; }

        event EventHandler<LandLineModuleEventArgs<LandLineDeviceState>> LLDeviceStateChanged;
    }
}
