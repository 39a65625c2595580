using System;

namespace Welsaro.Components.PTT
{
    /// <summary>
    /// Exposes a Push-To-Talk device.
    /// </summary>
    public interface IPTTDevice
    {
        /// <summary>
        /// Provides access to the device structure defined within the Komodo Server.
        /// </summary>
        PTTBtSrvcDevice DeviceStruct { get; }

        /// <summary>
        /// Indicates if the device if currently in call with another PTT device.
        /// </summary>
        bool IsInCall { get; }

        /// <summary>
        /// Indicates if the device's PTT button is currently pressed down.
        /// </summary>
        bool IsPTTDown { get; }

        /// <summary>
        /// Indicates if the device is currently in a talk burst.
        /// </summary>
        /// <remarks>A "talk burst" is when a PTT device has the floor to speak.</remarks>
        bool IsInTalkBurst { get; }

        /// <summary>
        /// Indicates if the device is the device to which audio is output to.
        /// </summary>
        /// <remarks>
        /// Initially, this is set to True for the first device recognized on the active audio device.
        /// When using the device manager, this property may be changed on a device-level by
        /// changing the device within the active audio context (e.g., making another device the active device via ::SetAsActiveDevice(),
        /// and this device is automatically removed from the active audio context, therefore,
        /// setting the current IsActiveDevice property to False. It is up to the client to poll for this property to determine if it needs to take action
        /// upon the change.
        /// <br />
        /// All calls to Start/End Talk Burst commands will target the device marked as the active device.
        /// </remarks>
        bool IsActiveDevice { get; }

        /// <summary>
        /// Indicates if the device has been added to an active session. 
        /// </summary>
        /// <remarks>
        /// If a session is ended, all devices removed from the session. The Start Session command
        /// must be called to begin the next session.
        /// </remarks>
        bool IsSessionStarted { get; }

        /// <summary>
        /// Gets the Bluetooth address of this device.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets the name of the Bluetooth device.
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// Raised when an event occurs such as a Talk Burst or End Call indication.
        /// </summary>
        event EventHandler<PTTEventArgs> PTTEventRx;

        /// <summary>
        /// Sets this device as the device to which output audio is sent.
        /// </summary>
        bool SetAsActiveDevice();

        /// <summary>
        /// Sends an End Call command to the device.
        /// </summary>
        bool RequestEndCall();

        /// <summary>
        /// Sends a talk burst initiation command to the device signifying that the user has pressed down the PTT button.
        /// </summary>
        bool RequestPTTDown();

        /// <summary>
        /// Sends a talk burst end command to the device signifying that the user has released the PTT button.
        /// </summary>
        bool RequestPTTUp();

        /// <summary>
        /// Sets the target type of call that will be initiated from this device.
        /// </summary>
        /// <param name="targetType">Specifies to target all devices in session, only the active device, or start a Unicast call with
        /// another specific device in session.</param>
        bool SetTarget(BT_TARGET_TYPE targetType);

        /// <summary>
        /// Removes the specified device from an active session.
        /// </summary>
        bool RemoveFromSession();
    }
}
