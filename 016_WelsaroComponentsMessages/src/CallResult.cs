namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Call outcomes. They are serialized by name in WorkOrderResultMessage, so renaming a member
    /// breaks parsing of stored or sent results. Numeric values follow declaration order, so
    /// inserting a member shifts every later value.
    /// </summary>
    public enum CallResult
    {
        /// <summary>
        ///     Call is still in progress
        /// </summary>
        PENDING,

        /// <summary>
        ///     A Bluetooth connection error. Please check the Bluetooth connection.
        /// </summary>
        BC_ERROR,

        /// <summary>
        ///      A landline connection error. Please check the landline device, it's configuration,
        ///      and its connection.
        /// </summary>
        PHYSICAL_LINK_ERROR,

        /// <summary>
        ///     A logical device error has occurred.  This could be a Bluetooth pairing error, an error
        ///     with the Bluetooth radio (dongle), the inability to detect the AT channel, or in some
        ///     cases the inability to connect to the AG via Bluetooth. Please try this Work Order
        ///     again.
        /// </summary>
        LOGICAL_DEVICE_ERROR,

        /// <summary>
        /// Text "DEVICE_ERROR" from older senders is mapped here by WorkOrderResultMessage, since
        /// no member has that exact name.
        /// </summary>
        DEVICE_ERROR_DEPRECATED,

        /// <summary>
        ///     The network has rejected the origination, possibly because the phone is not registered
        ///     on the network.
        /// </summary>
        NO_SERVICE,

        /// <summary>
        ///     The phone has accepted the Work Order and has sent a request to the network to
        ///     originate the call and was in the process of reporting call status back to the
        ///     framework.
        /// </summary>
        ACTIVE,

        /// <summary>
        ///     The phone has indicated to the testing agent that the origination has failed, possibly
        ///     due to it being busy in another call. Check the phone to consider obvious conditions.
        ///     Until the cause of the failure is determined, the client device can no longer run any
        ///     tests.
        /// </summary>
        INVALID_ATTEMPT,

        /// <summary>
        ///     The origination has failed with an indication of access timeout. This occurs when the
        ///     user has initiated a call before the network infrastructure is available. This may be
        ///     caused by a loss in signal strength or because the phone is still synchronizing to the
        ///     network.
        /// </summary>
        ACCESS_TIMEOUT,

        /// <summary>
        ///     The call has experienced a drop (mid call disconnect).
        /// </summary>
        DROP,

        /// <summary>
        ///     The call was originated and terminated successfully.
        /// </summary>
        SUCCESS,

        /// <summary>
        ///     Network reports that too many users are in the system and the system does not have
        ///     available resources to connect the call.
        /// </summary>
        BUSY,

        /// <summary>
        ///     Network indicated fast busy data, which indicates a network-level problem rather than
        ///     the TMS service data.
        /// </summary>
        FAST_BUSY,

        /// <summary>
        ///     Network indicated no capacity (no signal found at the cell/site), which indicates a
        ///     network-level problem rather than the TMS service data.
        /// </summary>
        NO_CAPACITY,

        /// <summary>
        ///     Mobile termination is preventing the call with either TZCL Result Code ME Do Not Call
        ///     or ME Abnormal Termination.
        /// </summary>
        MT_ERROR,

        /// <summary>
        ///     Network has terminated the call.
        /// </summary>
        TERMINATED,

        /// <summary>
        /// The current result could correspond with the reaching a Voicemail
        /// </summary>
        VOICEMAIL,

        /// <summary>
        /// The user manually ended the call, through any means other than the reference phone
        /// </summary>
        USER_TERMINATED,

        /// <summary>
        ///     The call did not complete for a reason the call server names no further.
        /// </summary>
        OTHER_INCOMPLETE
    }
}
