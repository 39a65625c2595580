namespace Welsaro.Nomad.CustomActions.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("    <assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">\r\n      <dependen" +
            "tAssembly>\r\n        <assemblyIdentity name=\"Telerik.Windows.Controls\" publicKeyTok" +
            "en=\"5803CFA389C90CE7\" culture=\"neutral\" />\r\n        <bindingRedirect oldVersion=\"0.0" +
            ".0.0-2011.2.712.35\" newVersion=\"2011.2.712.35\" />\r\n      </dependentAssembly>\r\n      <" +
            "dependentAssembly>\r\n        <assemblyIdentity name=\"Telerik.Windows.Controls.Input\" " +
            "publicKeyToken=\"5803CFA389C90CE7\" culture=\"neutral\" />\r\n        <bindingRedirect old" +
            "Version=\"0.0.0.0-2011.2.712.35\" newVersion=\"2011.2.712.35\" />\r\n      </dependentAssemb" +
            "ly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"Telerik.Windows.Cont" +
            "rols.Navigation\" publicKeyToken=\"5803CFA389C90CE7\" culture=\"neutral\" />\r\n        <bin" +
            "dingRedirect oldVersion=\"0.0.0.0-2011.2.712.35\" newVersion=\"2011.2.712.35\" />\r\n      </de" +
            "pendentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"Telerik.W" +
            "indows.Controls\" publicKeyToken=\"5803cfa389c90ce7\" culture=\"neutral\" />\r\n        <bind" +
            "ingRedirect oldVersion=\"0.0.0.0-2013.3.1316.40\" newVersion=\"2013.3.1316.40\" />\r\n      </d" +
            "ependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"Teleri" +
            "k.Windows.Controls.Input\" publicKeyToken=\"5803cfa389c90ce7\" culture=\"neutral\" />\r\n     " +
            "   <bindingRedirect oldVersion=\"0.0.0.0-2011.2.712.35\" newVersion=\"2011.2.712.35\" />\r\n  " +
            "    </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=" +
            "\"Telerik.Windows.Controls.Navigation\" publicKeyToken=\"5803cfa389c90ce7\" culture=\"neu" +
            "tral\" />\r\n        <bindingRedirect oldVersion=\"0.0.0.0-2011.2.712.35\" newVersion=\"2011" +
            ".2.712.35\" />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assembl" +
            "yIdentity name=\"System.Net.Http\" publicKeyToken=\"b03f5f7f11d50a3a\" culture=\"neutral\"" +
            " />\r\n        <bindingRedirect oldVersion=\"0.0.0.0-2.0.0.0\" newVersion=\"2.0.0.0\" />\r\n   " +
            "   </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"" +
            "System.Reactive.Interfaces\" publicKeyToken=\"31bf3856ad364e35\" culture=\"neutral\" />\r\n " +
            "       <bindingRedirect oldVersion=\"0.0.0.0-2.2.5.0\" newVersion=\"2.2.5.0\" />\r\n      </d" +
            "ependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"System." +
            "Reactive.Core\" publicKeyToken=\"31bf3856ad364e35\" culture=\"neutral\" />\r\n        <binding" +
            "Redirect oldVersion=\"0.0.0.0-2.2.5.0\" newVersion=\"2.2.5.0\" />\r\n      </dependentAssembly" +
            ">\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"System.Reactive.Linq\" p" +
            "ublicKeyToken=\"31bf3856ad364e35\" culture=\"neutral\" />\r\n        <bindingRedirect oldVer" +
            "sion=\"0.0.0.0-2.2.5.0\" newVersion=\"2.2.5.0\" />\r\n      </dependentAssembly>\r\n     " +
            " <dependentAssembly>\r\n        <assemblyIdentity name=\"System.Reactive.PlatformServices" +
            "\" publicKeyToken=\"31bf3856ad364e35\" culture=\"neutral\" />\r\n        <bindingRedirect old" +
            "Version=\"0.0.0.0-2.2.5.0\" newVersion=\"2.2.5.0\" />\r\n      </dependentAssembly>\r\n      <d" +
            "ependentAssembly>\r\n        <assemblyIdentity name=\"Telerik.Windows.Data\" publicKeyToken" +
            "=\"5803cfa389c90ce7\" culture=\"neutral\" />\r\n        <bindingRedirect oldVersion=\"0.0.0.0" +
            "-2013.3.1316.40\" newVersion=\"2013.3.1316.40\" />\r\n      </dependentAssembly>\r\n    " +
            "</assemblyBinding>")]
        public string RunTime {
            get {
                return ((string)(this["RunTime"]));
            }
            set {
                this["RunTime"] = value;
            }
        }
    }
}
