namespace Welsaro.DirectoryServer.Properties
{
    /// <summary>
    /// The names of the data files the service reads beside its assembly.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Base name of the directory server file; ".xml" is added by the service.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("directoryServer")]
        public string directoryServerFile
        {
            get { return ((string)(this["directoryServerFile"])); }
        }

        /// <summary>File name, with its extension, of the customers' call server list.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CallServerInfo.xml")]
        public string CallServerInfoFile
        {
            get { return ((string)(this["CallServerInfoFile"])); }
        }
    }
}
