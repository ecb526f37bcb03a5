namespace Sollavo.IntelliForms.Preferences.Properties {
    /// <summary>
    ///   Resource Class
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sollavo.IntelliForms.Preferences.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AutomaticUpdatesPreferences {
            get {
                return ResourceManager.GetString("AutomaticUpdatesPreferences", resourceCulture);
            }
        }
        
        internal static string AutomaticUpdatesPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("AutomaticUpdatesPreferencesHelpKeyword", resourceCulture);
            }
        }

        internal static string DataEntryPreferences {
            get {
                return ResourceManager.GetString("DataEntryPreferences", resourceCulture);
            }
        }
        
        internal static string DataEntryPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("DataEntryPreferencesHelpKeyword", resourceCulture);
            }
        }
        
        internal static string FormsPreferences {
            get {
                return ResourceManager.GetString("FormsPreferences", resourceCulture);
            }
        }
        
        internal static string FormsPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("FormsPreferencesHelpKeyword", resourceCulture);
            }
        }

        internal static string LoginAndFirewallPreferences {
            get {
                return ResourceManager.GetString("LoginAndFirewallPreferences", resourceCulture);
            }
        }
        
        internal static string LoginAndFirewallPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("LoginAndFirewallPreferencesHelpKeyword", resourceCulture);
            }
        }
        
        internal static string ManagersPreferences {
            get {
                return ResourceManager.GetString("ManagersPreferences", resourceCulture);
            }
        }

        internal static string ManagersPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("ManagersPreferencesHelpKeyword", resourceCulture);
            }
        }
        
        internal static string PrintPreferences {
            get {
                return ResourceManager.GetString("PrintPreferences", resourceCulture);
            }
        }
        
        internal static string PrintPreferencesHelpKeyword {
            get {
                return ResourceManager.GetString("PrintPreferencesHelpKeyword", resourceCulture);
            }
        }
    }
}
