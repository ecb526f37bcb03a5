namespace Sollavo.IntelliForms.TaxManager.Properties {
    
    
    /// <summary>
    /// The settings of the Tax Manager: the open clients limit and the zoom range of the sheets.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// How many clients TaxManagerOpener keeps open at once.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int MaxOpenClientsCount {
            get {
                return ((int)(this["MaxOpenClientsCount"]));
            }
        }
        
        /// <summary>
        /// Smallest zoom of a sheet, in percent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int MinZoom {
            get {
                return ((int)(this["MinZoom"]));
            }
        }
        
        /// <summary>
        /// Largest zoom of a sheet, in percent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int MaxZoom {
            get {
                return ((int)(this["MaxZoom"]));
            }
        }
        
        /// <summary>
        /// Step of Enlarge Page and Reduce Page, in percent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int ZoomIncrement {
            get {
                return ((int)(this["ZoomIncrement"]));
            }
        }
    }
}
