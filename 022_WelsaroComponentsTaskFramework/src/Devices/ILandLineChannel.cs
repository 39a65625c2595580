using Welsaro.Components.Messages;
using System;

namespace Welsaro.Components.TaskFramework.Devices
{
    public interface ILandLineChannel : IAudioChannel
    {
        /// <summary>
        /// Code to setup a LandLine channel
        /// </summary>
        void InitializeLLChannel();

        /// <summary>
        /// The LandLineModule associated with this LandLine interface.
        /// </summary>
        ILandLineModule LandLineModule { get; set; }

        /// <summary>
        /// Tracks whether or not the source is off-hook.  
        /// </summary>
        bool IsOffHook { get; set; }

        /// <summary>
        /// Whether or not the source device is currently ringing.
        /// </summary>
        bool IsRinging { get; set; }

        /// <summary>
        /// Both change events use plain EventArgs; read IsOffHook and IsRinging for the new value.
        /// </summary>
        event EventHandler<EventArgs> IsOffHookChanged;
        event EventHandler<EventArgs> IsRingingChanged;

        /// <summary>
        /// Any call using this physical resource will raise this event when a hang-up
        /// tone is detected.
        /// </summary>
        event EventHandler<EventArgs> HangupDetected;

        /// <summary>
        /// Exposed on the interface so code outside the channel can trigger HangupDetected.
        /// </summary>
        void OnHangupDetected();

        /// <summary>
        /// Takes a CallControlDeviceState, not LandLineDeviceState, to choose the LED colour.
        /// </summary>
        void SetLedColor(CallControlDeviceState state);
    }
}
