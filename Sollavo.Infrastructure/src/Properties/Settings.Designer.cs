namespace Sollavo.Infrastructure.Properties {
    
    
    /// <summary>
    /// The settings of the address look-up. Both services point at this machine (127.0.0.1), where
    /// a stand-in answers in place of the outside look-up service.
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:47811/IpAddressInfo")]
        public string IpAddressInfoWebServiceUrl {
            get {
                return ((string)(this["IpAddressInfoWebServiceUrl"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:47811/ResolveIp")]
        public string ResolveIpWebServiceUrl {
            get {
                return ((string)(this["ResolveIpWebServiceUrl"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:30:00")]
        public global::System.TimeSpan IpAddressUpdateInterval {
            get {
                return ((global::System.TimeSpan)(this["IpAddressUpdateInterval"]));
            }
        }
    }
}
