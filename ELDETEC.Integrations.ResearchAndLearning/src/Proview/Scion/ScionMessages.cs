// The message contracts of the ScionSoap service (ScionSoap.cs): each operation's request and
// response wrap one body in the contract's namespace. The request bodies not found among the
// project's files are here too; the others are in SearchService.cs, References.cs and
// QuerySubscriptionByUserIDCarbonRequestBody.cs.
namespace Proview.Scion {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ApplicationPropertiesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ApplicationProperties", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.ApplicationPropertiesRequestBody Body;
        
        public ApplicationPropertiesRequest() {
        }
        
        public ApplicationPropertiesRequest(Proview.Scion.ApplicationPropertiesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class ApplicationPropertiesRequestBody {
        
        public ApplicationPropertiesRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ApplicationPropertiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ApplicationPropertiesResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.ApplicationPropertiesResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class ApplicationPropertiesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement ApplicationPropertiesResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ExchangeCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ExchangeCredentials", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.ExchangeCredentialsRequestBody Body;
        
        public ExchangeCredentialsRequest() {
        }
        
        public ExchangeCredentialsRequest(Proview.Scion.ExchangeCredentialsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ExchangeCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ExchangeCredentialsResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.ExchangeCredentialsResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class ExchangeCredentialsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement ExchangeCredentialsResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetUserAttributesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserAttributes", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetUserAttributesRequestBody Body;
        
        public GetUserAttributesRequest() {
        }
        
        public GetUserAttributesRequest(Proview.Scion.GetUserAttributesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetUserAttributesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        public GetUserAttributesRequestBody() {
        }
        
        public GetUserAttributesRequestBody(string wbid, int sessionID) {
            this.wbid = wbid;
            this.sessionID = sessionID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetUserAttributesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserAttributesResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetUserAttributesResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetUserAttributesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement GetUserAttributesResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LoginRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Login", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LoginRequestBody Body;
        
        public LoginRequest() {
        }
        
        public LoginRequest(Proview.Scion.LoginRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LoginResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LoginResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LoginResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LoginResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement LoginResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LoginTokenRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LoginToken", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LoginTokenRequestBody Body;
        
        public LoginTokenRequest() {
        }
        
        public LoginTokenRequest(Proview.Scion.LoginTokenRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LoginTokenResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LoginTokenResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LoginTokenResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LoginTokenResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement LoginTokenResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogoutRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Logout", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LogoutRequestBody Body;
        
        public LogoutRequest() {
        }
        
        public LogoutRequest(Proview.Scion.LogoutRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LogoutRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        public LogoutRequestBody() {
        }
        
        public LogoutRequestBody(string wbid, int sessionID) {
            this.wbid = wbid;
            this.sessionID = sessionID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogoutResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogoutResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.LogoutResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LogoutResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement LogoutResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscription", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionRequestBody Body;
        
        public QuerySubscriptionRequest() {
        }
        
        public QuerySubscriptionRequest(Proview.Scion.QuerySubscriptionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionCarbonRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionCarbon", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionCarbonRequestBody Body;
        
        public QuerySubscriptionCarbonRequest() {
        }
        
        public QuerySubscriptionCarbonRequest(Proview.Scion.QuerySubscriptionCarbonRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionCarbonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionCarbonResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionCarbonResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionCarbonResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionCarbonResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionInSAASRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionInSAAS", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionInSAASRequestBody Body;
        
        public QuerySubscriptionInSAASRequest() {
        }
        
        public QuerySubscriptionInSAASRequest(Proview.Scion.QuerySubscriptionInSAASRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionInSAASResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionInSAASResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionInSAASResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionInSAASResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionInSAASResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionInSAASCarbonRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionInSAASCarbon", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionInSAASCarbonRequestBody Body;
        
        public QuerySubscriptionInSAASCarbonRequest() {
        }
        
        public QuerySubscriptionInSAASCarbonRequest(Proview.Scion.QuerySubscriptionInSAASCarbonRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionInSAASCarbonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionInSAASCarbonResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionInSAASCarbonResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionInSAASCarbonResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionInSAASCarbonResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionWithDatesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionWithDates", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionWithDatesRequestBody Body;
        
        public QuerySubscriptionWithDatesRequest() {
        }
        
        public QuerySubscriptionWithDatesRequest(Proview.Scion.QuerySubscriptionWithDatesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionWithDatesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionWithDatesResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionWithDatesResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionWithDatesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionWithDatesResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionWithDatesCarbonRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionWithDatesCarbon", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionWithDatesCarbonRequestBody Body;
        
        public QuerySubscriptionWithDatesCarbonRequest() {
        }
        
        public QuerySubscriptionWithDatesCarbonRequest(Proview.Scion.QuerySubscriptionWithDatesCarbonRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionWithDatesCarbonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionWithDatesCarbonResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionWithDatesCarbonResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionWithDatesCarbonResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionWithDatesCarbonResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateUserAttributesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateUserAttributes", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.UpdateUserAttributesRequestBody Body;
        
        public UpdateUserAttributesRequest() {
        }
        
        public UpdateUserAttributesRequest(Proview.Scion.UpdateUserAttributesRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class UpdateUserAttributesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string firstName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string lastName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string emailAddress;
        
        public UpdateUserAttributesRequestBody() {
        }
        
        public UpdateUserAttributesRequestBody(string wbid, int sessionID, string firstName, string lastName, string emailAddress) {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.firstName = firstName;
            this.lastName = lastName;
            this.emailAddress = emailAddress;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateUserAttributesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateUserAttributesResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.UpdateUserAttributesResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class UpdateUserAttributesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement UpdateUserAttributesResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetIPAddressRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIPAddress", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetIPAddressRequestBody Body;
        
        public GetIPAddressRequest() {
        }
        
        public GetIPAddressRequest(Proview.Scion.GetIPAddressRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetIPAddressRequestBody {
        
        public GetIPAddressRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetIPAddressResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetIPAddressResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetIPAddressResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetIPAddressResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement GetIPAddressResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetValidAuthTokenRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetValidAuthToken", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetValidAuthTokenRequestBody Body;
        
        public GetValidAuthTokenRequest() {
        }
        
        public GetValidAuthTokenRequest(Proview.Scion.GetValidAuthTokenRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetValidAuthTokenRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        public GetValidAuthTokenRequestBody() {
        }
        
        public GetValidAuthTokenRequestBody(string wbid, int sessionID) {
            this.wbid = wbid;
            this.sessionID = sessionID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetValidAuthTokenResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetValidAuthTokenResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.GetValidAuthTokenResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class GetValidAuthTokenResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement GetValidAuthTokenResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionBySystemIDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionBySystemID", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionBySystemIDRequestBody Body;
        
        public QuerySubscriptionBySystemIDRequest() {
        }
        
        public QuerySubscriptionBySystemIDRequest(Proview.Scion.QuerySubscriptionBySystemIDRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionBySystemIDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionBySystemIDResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionBySystemIDResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionBySystemIDResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionBySystemIDResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionBySystemIDCarbonRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionBySystemIDCarbon", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionBySystemIDCarbonRequestBody Body;
        
        public QuerySubscriptionBySystemIDCarbonRequest() {
        }
        
        public QuerySubscriptionBySystemIDCarbonRequest(Proview.Scion.QuerySubscriptionBySystemIDCarbonRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionBySystemIDCarbonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionBySystemIDCarbonResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionBySystemIDCarbonResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionBySystemIDCarbonResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionBySystemIDCarbonResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionByUserIDRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionByUserID", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionByUserIDRequestBody Body;
        
        public QuerySubscriptionByUserIDRequest() {
        }
        
        public QuerySubscriptionByUserIDRequest(Proview.Scion.QuerySubscriptionByUserIDRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionByUserIDResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionByUserIDResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionByUserIDResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionByUserIDResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionByUserIDResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionByUserIDCarbonRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionByUserIDCarbon", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionByUserIDCarbonRequestBody Body;
        
        public QuerySubscriptionByUserIDCarbonRequest() {
        }
        
        public QuerySubscriptionByUserIDCarbonRequest(Proview.Scion.QuerySubscriptionByUserIDCarbonRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class QuerySubscriptionByUserIDCarbonResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="QuerySubscriptionByUserIDCarbonResponse", Namespace="https://signin.example/authservice/", Order=0)]
        public Proview.Scion.QuerySubscriptionByUserIDCarbonResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionByUserIDCarbonResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement QuerySubscriptionByUserIDCarbonResult;
    }
}
