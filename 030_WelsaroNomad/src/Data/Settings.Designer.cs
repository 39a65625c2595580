namespace Welsaro.Nomad.Data {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://ncs.vendor.example/ServerInfo/")]
        public string NomadConfigurationServerRequestURI {
            get {
                return ((string)(this["NomadConfigurationServerRequestURI"]));
            }
            set {
                this["NomadConfigurationServerRequestURI"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://svrdir.vendor.example/service.svc/CallServers/Group=")]
        public string DirectoryServerCSRequestURI {
            get {
                return ((string)(this["DirectoryServerCSRequestURI"]));
            }
            set {
                this["DirectoryServerCSRequestURI"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://cdrproxy.vendor.example/CDRProxyService.svc")]
        public string CDRProxyServiceURI {
            get {
                return ((string)(this["CDRProxyServiceURI"]));
            }
            set {
                this["CDRProxyServiceURI"] = value;
            }
        }
    }
}
