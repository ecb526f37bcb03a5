namespace ELDETEC.Integrations.ResearchAndLearning.Properties {
    
    
    /// <summary>
    /// The research services' addresses and codes. The defaults point at this machine; an
    /// installation sets its own.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The Scion sign-in and subscription service (ScionResearchLinkAuthorizer).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/authservice/")]
        public global::System.Uri ScionServiceUrl {
            get {
                return ((global::System.Uri)(this["ScionServiceUrl"]));
            }
        }
        
        /// <summary>
        /// The application id sent with each Scion sign-in.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string ApplicationId {
            get {
                return ((string)(this["ApplicationId"]));
            }
        }
        
        /// <summary>
        /// The SmartCharts service that resolves tax prep partner links (SmartChartsResolver).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/smartcharts/")]
        public global::System.Uri SmartChartsEndPoint {
            get {
                return ((global::System.Uri)(this["SmartChartsEndPoint"]));
            }
        }
        
        /// <summary>
        /// The codes SmartChartsResolver sends with each SmartCharts request.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string AuthenticationCode {
            get {
                return ((string)(this["AuthenticationCode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string ProductConfigCode {
            get {
                return ((string)(this["ProductConfigCode"]));
            }
        }
        
        /// <summary>
        /// The usage log (ResearchUsageTracker).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/research_register/")]
        public global::System.Uri ResearchUsageTrackerUrl {
            get {
                return ((global::System.Uri)(this["ResearchUsageTrackerUrl"]));
            }
        }
        
        /// <summary>
        /// The bases of the research links and the parameters added to each (ResearchLinkBuilderOptions).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/research/")]
        public global::System.Uri BaseUrl {
            get {
                return ((global::System.Uri)(this["BaseUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/tools/")]
        public global::System.Uri BaseToolsUrl {
            get {
                return ((global::System.Uri)(this["BaseToolsUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/calculators/")]
        public global::System.Uri BaseCalculatorsUrl {
            get {
                return ((global::System.Uri)(this["BaseCalculatorsUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/")]
        public global::System.Uri BaseSmartChartsUrl {
            get {
                return ((global::System.Uri)(this["BaseSmartChartsUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string CarbonProductId {
            get {
                return ((string)(this["CarbonProductId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string ApplicationContext {
            get {
                return ((string)(this["ApplicationContext"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string CustomerFocusUnit {
            get {
                return ((string)(this["CustomerFocusUnit"]));
            }
        }
        
        /// <summary>
        /// The OneId OAuth2 server and this client's registration with it (OneIdResearchLinkAuthorizer); no secret and no validator id unless configured.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://127.0.0.1/oneid/")]
        public global::System.Uri OneIdBaseUrl {
            get {
                return ((global::System.Uri)(this["OneIdBaseUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string OneIdClientId {
            get {
                return ((string)(this["OneIdClientId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OneIdClientSecret {
            get {
                return ((string)(this["OneIdClientSecret"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sollavo")]
        public string OneIdAdapterId {
            get {
                return ((string)(this["OneIdAdapterId"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ValidatorId {
            get {
                return ((string)(this["ValidatorId"]));
            }
        }
    }
}
