namespace SpellCaster3.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomUltimaOnlineDirectory {
            get {
                return ((string)(this["CustomUltimaOnlineDirectory"]));
            }
            set {
                this["CustomUltimaOnlineDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LeftMouseClick")]
        public global::SpellCaster3.Core.UseCommandMethods UseCommandMethod {
            get {
                return ((global::SpellCaster3.Core.UseCommandMethods)(this["UseCommandMethod"]));
            }
            set {
                this["UseCommandMethod"] = value;
            }
        }
    }
}
