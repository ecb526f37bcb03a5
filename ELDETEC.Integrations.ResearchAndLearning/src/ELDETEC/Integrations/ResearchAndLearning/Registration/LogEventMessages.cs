// The message contracts of the Research_RegisterSoap service's LogEvent operation
// (Research_RegisterSoap.cs).
namespace ELDETEC.Integrations.ResearchAndLearning.Registration {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogEventRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogEvent", Namespace="http://register.example/research_register", Order=0)]
        public ELDETEC.Integrations.ResearchAndLearning.Registration.LogEventRequestBody Body;
        
        public LogEventRequest() {
        }
        
        public LogEventRequest(ELDETEC.Integrations.ResearchAndLearning.Registration.LogEventRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://register.example/research_register")]
    public class LogEventRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int ClientID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string OptionalString;
        
        public LogEventRequestBody() {
        }
        
        public LogEventRequestBody(int ClientID, string OptionalString) {
            this.ClientID = ClientID;
            this.OptionalString = OptionalString;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogEventResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogEventResponse", Namespace="http://register.example/research_register", Order=0)]
        public ELDETEC.Integrations.ResearchAndLearning.Registration.LogEventResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://register.example/research_register")]
    public class LogEventResponseBody {
    }
}
