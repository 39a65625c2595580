namespace Welsaro.Components.Messages.HFP
{
    /// <summary>
    /// Result of a Hands-Free Profile connect attempt. Only SUCCESS means a connection was made;
    /// every other member is a failure reason. The rest of the code may rely on SUCCESS being the
    /// first member and thus value 0.
    /// </summary>
    public enum HfpConnectStatus
    {
        /// <summary>
        ///     Indicates that the operation was successful. 
        ///     This value indicates that no errors occured.
        /// </summary>
        SUCCESS,

        /// <summary>
        ///     Indicates that the SDP session failed or the remote device 
        ///     does not support the Hands-Free Profile (HFP).
        /// </summary>
        SDP_FAILED,

        /// <summary>
        ///     Indicates that the SLC session could not be established. 
        ///     It may be due to the failure in exchanging AT commands or 
        ///     exchanging supported features. 
        /// </summary>
        SLC_FAILED,

        /// <summary>
        ///     Indicates that the SLC connection failed because the server 
        ///     is already in use, i.e. a SLC already exists or connection is 
        ///     established for another application.
        /// </summary>
        SLC_FAILED_BUSY,

        /// <summary>
        ///     Indicates that establishment of the RFCOMM connection failed.
        /// </summary>
        RFC_FAILED,

        /// <summary>
        ///     Indicates that the server channel is not registered.
        ///     Please ensure that the server channel is registered.
        /// </summary>
        SERVER_CHANNEL_NOT_REGISTERED,

        /// <summary>
        ///     Indicates that the application timed out on waiting for any 
        ///     response from stack.
        /// </summary>
        TIMEOUT,

        /// <summary>
        ///     Indicates that the remote device rejected the connection.
        /// </summary>
        REMOTE_DEVICE_REJECTED_CONNECTION,

        /// <summary>
        ///     Indicates that the remote device disconnected normally.
        /// </summary>
        REMOTE_DEVICE_NORMAL_DISCONNECT,

        /// <summary>
        ///     Indicates that the remote device disconnected abnormally.
        /// </summary>
        REMOTE_DEVICE_RFC_ABNORMAL_DISCONNECT,

        /// <summary>
        ///     Indicates that the application parameters that were sent as part 
        ///     of the connect command are wrong.
        /// </summary>
        BAD_APP_PARAMETERS
    };
}
