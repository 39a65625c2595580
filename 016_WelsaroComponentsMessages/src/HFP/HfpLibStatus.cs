namespace Welsaro.Components.Messages.HFP
{
    /// <summary>
    /// Status of an HFP library request. SUCCESS is first, value 0. The member names are kept as
    /// they stand, misspelling included, since renaming changes the text of any value written by
    /// name. The CSR members and the network members have no summary.
    /// </summary>
    public enum HfpLibStatus
    {
        /// <summary>
        ///     Request has succeeded.
        /// </summary>
        SUCCESS,

        /// <summary>
        ///     Request has completed without success.
        /// </summary>
        FAILED,

        /// <summary>
        ///     AG error.
        /// </summary>
        AG_FAILED,

        /// <summary>
        ///     Indicates that device does not have a HFP connection so the request cannot be satisfied.
        /// </summary>
        NO_DEVICE_CONNECTION,

        /// <summary>
        ///     Operation not allowed.
        /// </summary>
        OPERATION_NOT_ALLOWED,

        /// <summary>
        ///     Operation not supported.
        /// </summary>
        OPERATION_NOT_SUPPORTED,

        /// <summary>
        ///     SIM PIN required.
        /// </summary>
        DEVICE_SIM_PIN_REQ,

        /// <summary>
        ///     SIM not inserted.
        /// </summary>
        DEVICE_SIM_NOT_INSERTED,

        /// <summary>
        ///     SIM PIN required.
        /// </summary>
        SIM_PIN_REQUIRED,

        /// <summary>
        ///     SIM PUK required.
        /// </summary>
        SIM_PUK_REQUIRED,

        /// <summary>
        ///     SIM failure.
        /// </summary>
        SIM_FAILURE,

        /// <summary>
        ///     SIM busy.
        /// </summary>
        SIM_BUSY,

        /// <summary>
        ///     Incorrect password.
        /// </summary>
        INCORRECT_PASSWORD,

        /// <summary>
        ///     SIM PIN 2 required.
        /// </summary>
        SIM_PIN_2_REQUIRED,

        /// <summary>
        ///     SIM PUK 2 required.
        /// </summary>
        SIM_PUK_2_REQUIRED,

        /// <summary>
        ///     Memory full.
        /// </summary>
        MEMORY_FULL,

        /// <summary>
        ///     Invalid index.
        /// </summary>
        INVALID_INDEX,

        /// <summary>
        ///     Memory failure.
        /// </summary>
        MEMOERY_FAILURE,

        /// <summary>
        ///     Text string too long.
        /// </summary>
        TEXT_STRING_TOO_LONG,

        /// <summary>
        ///     Invalid characters in text string.
        /// </summary>
        INVALID_CHARS_IN_TEXT_STRING,

        /// <summary>
        ///     Dial string too long.
        /// </summary>
        DIAL_STRING_TOO_LONG,

        /// <summary>
        ///     Invalid characters in dial string.
        /// </summary>
        INVALID_CHARS_IN_DIAL_STRING,

        /// <summary>
        /// Members from here to CSR_MOD_NO_MEMORY are undocumented.
        /// </summary>
        NO_NETWORK_SERVICE,
        NETWORK_NOT_ALLOWED,
        CSR_NOT_INIT,
        CSR_NO_SLC,
        CSR_INVALID_PARAMS,
        CSR_INVALID_AG_PARAMS,
        CSR_MOD_NO_MEMORY,

        /// <summary>
        ///     Indicates that the application timed out on waiting for any response from stack.
        /// </summary>
        AG_TIMEOUT
    }
}
