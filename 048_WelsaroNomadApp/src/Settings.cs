namespace Welsaro.Nomad.App {
    
    
    /// <summary>
    /// The program's user settings: the activation codes, the POLQA licence and the scoring key, the
    /// GPS port.
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomerCode {
            get {
                return ((string)(this["CustomerCode"]));
            }
            set {
                this["CustomerCode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SecureCode {
            get {
                return ((string)(this["SecureCode"]));
            }
            set {
                this["SecureCode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Email {
            get {
                return ((string)(this["Email"]));
            }
            set {
                this["Email"] = value;
            }
        }
        
        /// <summary>
        /// An activation server in place of the one the customer code's prefix names (empty: the code's own).
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivationServerUrl {
            get {
                return ((string)(this["ActivationServerUrl"]));
            }
            set {
                this["ActivationServerUrl"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaUserName {
            get {
                return ((string)(this["PolqaUserName"]));
            }
            set {
                this["PolqaUserName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaPassword {
            get {
                return ((string)(this["PolqaPassword"]));
            }
            set {
                this["PolqaPassword"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaPool {
            get {
                return ((string)(this["PolqaPool"]));
            }
            set {
                this["PolqaPool"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaHost {
            get {
                return ((string)(this["PolqaHost"]));
            }
            set {
                this["PolqaHost"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaLicenseType {
            get {
                return ((string)(this["PolqaLicenseType"]));
            }
            set {
                this["PolqaLicenseType"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PolqaUseExisting {
            get {
                return ((int)(this["PolqaUseExisting"]));
            }
            set {
                this["PolqaUseExisting"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PolqaLicenseCategory {
            get {
                return ((string)(this["PolqaLicenseCategory"]));
            }
            set {
                this["PolqaLicenseCategory"] = value;
            }
        }
        
        /// <summary>
        /// The scoring engine's key that scoring, the audio-quality tasks, batch and uplink scoring pass on.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PKey {
            get {
                return ((string)(this["PKey"]));
            }
            set {
                this["PKey"] = value;
            }
        }
        
        /// <summary>
        /// The serial port of an NMEA receiver; empty: the Garmin USB receiver.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GpsPortName {
            get {
                return ((string)(this["GpsPortName"]));
            }
            set {
                this["GpsPortName"] = value;
            }
        }
        
        /// <summary>
        /// The audio servers the program knows; every part that asks for them gets this list.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::System.Collections.Generic.List<global::Welsaro.Components.AudioServer.AudioServerInfo> AudioServers {
            get {
                return ((global::System.Collections.Generic.List<global::Welsaro.Components.AudioServer.AudioServerInfo>)(this["AudioServers"]));
            }
            set {
                this["AudioServers"] = value;
            }
        }
        
        /// <summary>
        /// The URL of the selected audio server.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAudioServer {
            get {
                return ((string)(this["SelectedAudioServer"]));
            }
            set {
                this["SelectedAudioServer"] = value;
            }
        }
        
        /// <summary>
        /// The update host and the paths there of the version file and the installer.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("update.vendor.example")]
        public string UpdateHost {
            get {
                return ((string)(this["UpdateHost"]));
            }
            set {
                this["UpdateHost"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/Nomad/versioninfo.xml")]
        public string UpdateVersionFilePath {
            get {
                return ((string)(this["UpdateVersionFilePath"]));
            }
            set {
                this["UpdateVersionFilePath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/Nomad/setup.msi")]
        public string UpdateSetupFilePath {
            get {
                return ((string)(this["UpdateSetupFilePath"]));
            }
            set {
                this["UpdateSetupFilePath"] = value;
            }
        }
        
        /// <summary>
        /// Scores at or above KmlGreenValue are green in a KML export, at or above KmlYellowValue yellow, below it red.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3.5")]
        public float KmlGreenValue {
            get {
                return ((float)(this["KmlGreenValue"]));
            }
            set {
                this["KmlGreenValue"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.5")]
        public float KmlYellowValue {
            get {
                return ((float)(this["KmlYellowValue"]));
            }
            set {
                this["KmlYellowValue"] = value;
            }
        }
    }
}
