namespace ELDETEC.Integrations.ResearchAndLearning.Registration {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Research_RegisterSoapClient : System.ServiceModel.ClientBase<Research_RegisterSoap>, Research_RegisterSoap {
        
        /// <remarks>
        /// WCF here reads no configuration file: the endpoint is the ResearchUsageTrackerUrl
        /// setting, over https as in ResearchUsageTracker.FromUrl.
        /// </remarks>
        public Research_RegisterSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.Transport), new System.ServiceModel.EndpointAddress(ELDETEC.Integrations.ResearchAndLearning.Properties.Settings.Default.ResearchUsageTrackerUrl)) {
        }
        
        /// <remarks/>
        public Research_RegisterSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogEventResponse Research_RegisterSoap.LogEvent(LogEventRequest request) {
            return base.Channel.LogEvent(request);
        }
        
        /// <remarks/>
        public void LogEvent(int ClientID, string OptionalString) {
            LogEventRequest inValue = new LogEventRequest();
            inValue.Body = new LogEventRequestBody();
            inValue.Body.ClientID = ClientID;
            inValue.Body.OptionalString = OptionalString;
            LogEventResponse retVal = ((Research_RegisterSoap)(this)).LogEvent(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogEventResponse> Research_RegisterSoap.LogEventAsync(LogEventRequest request) {
            return base.Channel.LogEventAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<LogEventResponse> LogEventAsync(int ClientID, string OptionalString) {
            LogEventRequest inValue = new LogEventRequest();
            inValue.Body = new LogEventRequestBody();
            inValue.Body.ClientID = ClientID;
            inValue.Body.OptionalString = OptionalString;
            return ((Research_RegisterSoap)(this)).LogEventAsync(inValue);
        }
    }
}
