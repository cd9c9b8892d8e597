namespace Dalteren.transactions.UI.WinUI.Properties {
    /// <summary>
    /// Strongly-typed and grouped wrapper for the settings.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.5.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance;
        
        static Settings() {
            defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8093/pdf2excel")]
        public string PDF2ExcelURI {
            get {
                return ((string)(this["PDF2ExcelURI"]));
            }
            set {
                this["PDF2ExcelURI"] = value;
            }
        }
    }
}
