/*
 * Holds the user-scoped settings that uplink scoring reads, through one shared, synchronized
 * instance.
 */
namespace Miroria.Nomad.Settings {
    
    
    /// <summary>
    /// The program's general user settings that uplink scoring reads.
    /// </summary>
    public sealed class General : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that it can be used from more than one thread.
        /// </summary>
        private static General defaultInstance = ((General)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new General())));
        
        public static General Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Reads the stored value and casts it to bool. False applies until the user saves another
        /// value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSWBPolqaLevelAlignmentEnabled {
            get {
                return ((bool)(this["IsSWBPolqaLevelAlignmentEnabled"]));
            }
            set {
                this["IsSWBPolqaLevelAlignmentEnabled"] = value;
            }
        }
    }
}
