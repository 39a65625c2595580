namespace Welsaro.Components.PTT
{
    //This is what the vendor calls it, they are target types as far as the Bluetooth PTT module is concerned
    //This is the device type at the message level that the call is being routed to
    public enum BT_TARGET_TYPE
    {
        /// <summary>
        /// Passed unchanged to the native select-target call, so values must match it.
        /// </summary>
        CONTACT_TYPE = 0,
        GROUP_TYPE = 1
    }
}
