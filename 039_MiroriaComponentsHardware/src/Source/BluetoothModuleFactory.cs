namespace Miroria.Components.Hardware.Source
{
    #region namespaces

    using Welsaro.Components.BTModule;
    using Welsaro.Components.F2M;
    using Welsaro.Components.TaskFramework.Devices;

    #endregion namespaces

    /// <summary>
    ///     Creates a bluetooth module based on a string. For now, this
    ///     string is returned as part of the version packet, but eventually
    ///     this string will be the name of the bluetooth module and can be
    ///     read during startup to determine which module to use.
    /// </summary>
    /// <remarks>if more then two modules are exposed we should bring back the old factory.</remarks>
    public static class BluetoothModuleFactory
    {
        public static IBluetoothModule CreateBTModule(IBluetoothChannel channel, bool echoCommands, string firmware)
        {
            // The check ignores case, so any firmware string containing the marker in any case
            // selects WelsaroBTModule; every other string, including an empty one, falls back to
            // F2MDevice. A null string throws here.
            return firmware.ToUpper().Contains("WELSARO") ? new WelsaroBTModule(channel, echoCommands) : (IBluetoothModule)new F2MDevice(channel, echoCommands);
        }
    }
}
