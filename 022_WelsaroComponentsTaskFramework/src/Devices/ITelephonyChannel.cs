using System;
using Welsaro.Components.Messages;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Has the same hook, ring and hangup members as ILandLineChannel but is a separate interface,
    /// so code handling both must check for each.
    /// </summary>
    public interface ITelephonyChannel : IAudioChannel
    {
        /// <summary>
        /// Off Hook state tracking
        /// </summary>
        bool IsOffHook { get; set; }

        /// <summary>
        /// Ringing state tracking
        /// </summary>
        bool IsRinging { get; set; }

        event EventHandler<EventArgs> IsOffHookChanged;
        event EventHandler<EventArgs> IsRingingChanged;

        /// <summary>
        /// Any call using this physical resource will raise this event when a hang-up
        /// tone is detected.
        /// </summary>
        event EventHandler<EventArgs> HangupDetected;

        void OnHangupDetected();
    }
}
