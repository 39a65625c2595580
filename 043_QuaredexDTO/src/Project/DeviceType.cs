namespace Quaredex.DTO.Project
{
    /// <summary>
    /// NOTE: should only be used within a TestCase for the current version of functionality.
    /// This is the kind of device that will be defined in a test case based on how the test
    /// will use it. It's also stored in the test case result for historical purposes.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// For example, all calls from a probe are considered uplink. All calls to a probe are
        /// considered downlink.
        /// </summary>
        DUT,
        /// <summary>
        /// This is the opposite of downlink on a DUT.
        /// </summary>
        Reference
    }
}
