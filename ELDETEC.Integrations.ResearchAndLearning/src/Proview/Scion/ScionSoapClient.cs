namespace Proview.Scion {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ScionSoapClient : System.ServiceModel.ClientBase<Proview.Scion.ScionSoap>, Proview.Scion.ScionSoap {
        
        public ScionSoapClient() {
        }
        
        public ScionSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.ApplicationPropertiesResponse Proview.Scion.ScionSoap.ApplicationProperties(Proview.Scion.ApplicationPropertiesRequest request) {
            return base.Channel.ApplicationProperties(request);
        }
        
        public System.Xml.XmlElement ApplicationProperties() {
            Proview.Scion.ApplicationPropertiesRequest inValue = new Proview.Scion.ApplicationPropertiesRequest();
            inValue.Body = new Proview.Scion.ApplicationPropertiesRequestBody();
            Proview.Scion.ApplicationPropertiesResponse retVal = ((Proview.Scion.ScionSoap)(this)).ApplicationProperties(inValue);
            return retVal.Body.ApplicationPropertiesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.ApplicationPropertiesResponse> Proview.Scion.ScionSoap.ApplicationPropertiesAsync(Proview.Scion.ApplicationPropertiesRequest request) {
            return base.Channel.ApplicationPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.ApplicationPropertiesResponse> ApplicationPropertiesAsync() {
            Proview.Scion.ApplicationPropertiesRequest inValue = new Proview.Scion.ApplicationPropertiesRequest();
            inValue.Body = new Proview.Scion.ApplicationPropertiesRequestBody();
            return ((Proview.Scion.ScionSoap)(this)).ApplicationPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.ExchangeCredentialsResponse Proview.Scion.ScionSoap.ExchangeCredentials(Proview.Scion.ExchangeCredentialsRequest request) {
            return base.Channel.ExchangeCredentials(request);
        }
        
        public System.Xml.XmlElement ExchangeCredentials(string applicationID, string userID, string password) {
            Proview.Scion.ExchangeCredentialsRequest inValue = new Proview.Scion.ExchangeCredentialsRequest();
            inValue.Body = new Proview.Scion.ExchangeCredentialsRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            Proview.Scion.ExchangeCredentialsResponse retVal = ((Proview.Scion.ScionSoap)(this)).ExchangeCredentials(inValue);
            return retVal.Body.ExchangeCredentialsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.ExchangeCredentialsResponse> Proview.Scion.ScionSoap.ExchangeCredentialsAsync(Proview.Scion.ExchangeCredentialsRequest request) {
            return base.Channel.ExchangeCredentialsAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.ExchangeCredentialsResponse> ExchangeCredentialsAsync(string applicationID, string userID, string password) {
            Proview.Scion.ExchangeCredentialsRequest inValue = new Proview.Scion.ExchangeCredentialsRequest();
            inValue.Body = new Proview.Scion.ExchangeCredentialsRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            return ((Proview.Scion.ScionSoap)(this)).ExchangeCredentialsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.GetUserAttributesResponse Proview.Scion.ScionSoap.GetUserAttributes(Proview.Scion.GetUserAttributesRequest request) {
            return base.Channel.GetUserAttributes(request);
        }
        
        public System.Xml.XmlElement GetUserAttributes(string wbid, int sessionID) {
            Proview.Scion.GetUserAttributesRequest inValue = new Proview.Scion.GetUserAttributesRequest();
            inValue.Body = new Proview.Scion.GetUserAttributesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            Proview.Scion.GetUserAttributesResponse retVal = ((Proview.Scion.ScionSoap)(this)).GetUserAttributes(inValue);
            return retVal.Body.GetUserAttributesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.GetUserAttributesResponse> Proview.Scion.ScionSoap.GetUserAttributesAsync(Proview.Scion.GetUserAttributesRequest request) {
            return base.Channel.GetUserAttributesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.GetUserAttributesResponse> GetUserAttributesAsync(string wbid, int sessionID) {
            Proview.Scion.GetUserAttributesRequest inValue = new Proview.Scion.GetUserAttributesRequest();
            inValue.Body = new Proview.Scion.GetUserAttributesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            return ((Proview.Scion.ScionSoap)(this)).GetUserAttributesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.LoginResponse Proview.Scion.ScionSoap.Login(Proview.Scion.LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public System.Xml.XmlElement Login(string applicationID, string userID, string password, string ds9, string ipAddress, string engine) {
            Proview.Scion.LoginRequest inValue = new Proview.Scion.LoginRequest();
            inValue.Body = new Proview.Scion.LoginRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            inValue.Body.ds9 = ds9;
            inValue.Body.ipAddress = ipAddress;
            inValue.Body.engine = engine;
            Proview.Scion.LoginResponse retVal = ((Proview.Scion.ScionSoap)(this)).Login(inValue);
            return retVal.Body.LoginResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.LoginResponse> Proview.Scion.ScionSoap.LoginAsync(Proview.Scion.LoginRequest request) {
            return base.Channel.LoginAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.LoginResponse> LoginAsync(string applicationID, string userID, string password, string ds9, string ipAddress, string engine) {
            Proview.Scion.LoginRequest inValue = new Proview.Scion.LoginRequest();
            inValue.Body = new Proview.Scion.LoginRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            inValue.Body.ds9 = ds9;
            inValue.Body.ipAddress = ipAddress;
            inValue.Body.engine = engine;
            return ((Proview.Scion.ScionSoap)(this)).LoginAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.LoginTokenResponse Proview.Scion.ScionSoap.LoginToken(Proview.Scion.LoginTokenRequest request) {
            return base.Channel.LoginToken(request);
        }
        
        public System.Xml.XmlElement LoginToken(string applicationID, string userID, string password, string ds9, string ipAddress, string engine) {
            Proview.Scion.LoginTokenRequest inValue = new Proview.Scion.LoginTokenRequest();
            inValue.Body = new Proview.Scion.LoginTokenRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            inValue.Body.ds9 = ds9;
            inValue.Body.ipAddress = ipAddress;
            inValue.Body.engine = engine;
            Proview.Scion.LoginTokenResponse retVal = ((Proview.Scion.ScionSoap)(this)).LoginToken(inValue);
            return retVal.Body.LoginTokenResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.LoginTokenResponse> Proview.Scion.ScionSoap.LoginTokenAsync(Proview.Scion.LoginTokenRequest request) {
            return base.Channel.LoginTokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.LoginTokenResponse> LoginTokenAsync(string applicationID, string userID, string password, string ds9, string ipAddress, string engine) {
            Proview.Scion.LoginTokenRequest inValue = new Proview.Scion.LoginTokenRequest();
            inValue.Body = new Proview.Scion.LoginTokenRequestBody();
            inValue.Body.applicationID = applicationID;
            inValue.Body.userID = userID;
            inValue.Body.password = password;
            inValue.Body.ds9 = ds9;
            inValue.Body.ipAddress = ipAddress;
            inValue.Body.engine = engine;
            return ((Proview.Scion.ScionSoap)(this)).LoginTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.LogoutResponse Proview.Scion.ScionSoap.Logout(Proview.Scion.LogoutRequest request) {
            return base.Channel.Logout(request);
        }
        
        public System.Xml.XmlElement Logout(string wbid, int sessionID) {
            Proview.Scion.LogoutRequest inValue = new Proview.Scion.LogoutRequest();
            inValue.Body = new Proview.Scion.LogoutRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            Proview.Scion.LogoutResponse retVal = ((Proview.Scion.ScionSoap)(this)).Logout(inValue);
            return retVal.Body.LogoutResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.LogoutResponse> Proview.Scion.ScionSoap.LogoutAsync(Proview.Scion.LogoutRequest request) {
            return base.Channel.LogoutAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.LogoutResponse> LogoutAsync(string wbid, int sessionID) {
            Proview.Scion.LogoutRequest inValue = new Proview.Scion.LogoutRequest();
            inValue.Body = new Proview.Scion.LogoutRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            return ((Proview.Scion.ScionSoap)(this)).LogoutAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionResponse Proview.Scion.ScionSoap.QuerySubscription(Proview.Scion.QuerySubscriptionRequest request) {
            return base.Channel.QuerySubscription(request);
        }
        
        public System.Xml.XmlElement QuerySubscription(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionRequest inValue = new Proview.Scion.QuerySubscriptionRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            Proview.Scion.QuerySubscriptionResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscription(inValue);
            return retVal.Body.QuerySubscriptionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionResponse> Proview.Scion.ScionSoap.QuerySubscriptionAsync(Proview.Scion.QuerySubscriptionRequest request) {
            return base.Channel.QuerySubscriptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionResponse> QuerySubscriptionAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionRequest inValue = new Proview.Scion.QuerySubscriptionRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionCarbonResponse Proview.Scion.ScionSoap.QuerySubscriptionCarbon(Proview.Scion.QuerySubscriptionCarbonRequest request) {
            return base.Channel.QuerySubscriptionCarbon(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionCarbon(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionCarbonRequest inValue = new Proview.Scion.QuerySubscriptionCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            Proview.Scion.QuerySubscriptionCarbonResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionCarbon(inValue);
            return retVal.Body.QuerySubscriptionCarbonResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionCarbonResponse> Proview.Scion.ScionSoap.QuerySubscriptionCarbonAsync(Proview.Scion.QuerySubscriptionCarbonRequest request) {
            return base.Channel.QuerySubscriptionCarbonAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionCarbonResponse> QuerySubscriptionCarbonAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionCarbonRequest inValue = new Proview.Scion.QuerySubscriptionCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionCarbonAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionInSAASResponse Proview.Scion.ScionSoap.QuerySubscriptionInSAAS(Proview.Scion.QuerySubscriptionInSAASRequest request) {
            return base.Channel.QuerySubscriptionInSAAS(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionInSAAS(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionInSAASRequest inValue = new Proview.Scion.QuerySubscriptionInSAASRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionInSAASRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            Proview.Scion.QuerySubscriptionInSAASResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionInSAAS(inValue);
            return retVal.Body.QuerySubscriptionInSAASResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionInSAASResponse> Proview.Scion.ScionSoap.QuerySubscriptionInSAASAsync(Proview.Scion.QuerySubscriptionInSAASRequest request) {
            return base.Channel.QuerySubscriptionInSAASAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionInSAASResponse> QuerySubscriptionInSAASAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionInSAASRequest inValue = new Proview.Scion.QuerySubscriptionInSAASRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionInSAASRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionInSAASAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionInSAASCarbonResponse Proview.Scion.ScionSoap.QuerySubscriptionInSAASCarbon(Proview.Scion.QuerySubscriptionInSAASCarbonRequest request) {
            return base.Channel.QuerySubscriptionInSAASCarbon(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionInSAASCarbon(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionInSAASCarbonRequest inValue = new Proview.Scion.QuerySubscriptionInSAASCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionInSAASCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            Proview.Scion.QuerySubscriptionInSAASCarbonResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionInSAASCarbon(inValue);
            return retVal.Body.QuerySubscriptionInSAASCarbonResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionInSAASCarbonResponse> Proview.Scion.ScionSoap.QuerySubscriptionInSAASCarbonAsync(Proview.Scion.QuerySubscriptionInSAASCarbonRequest request) {
            return base.Channel.QuerySubscriptionInSAASCarbonAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionInSAASCarbonResponse> QuerySubscriptionInSAASCarbonAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionInSAASCarbonRequest inValue = new Proview.Scion.QuerySubscriptionInSAASCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionInSAASCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionInSAASCarbonAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionWithDatesResponse Proview.Scion.ScionSoap.QuerySubscriptionWithDates(Proview.Scion.QuerySubscriptionWithDatesRequest request) {
            return base.Channel.QuerySubscriptionWithDates(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionWithDates(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionWithDatesRequest inValue = new Proview.Scion.QuerySubscriptionWithDatesRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionWithDatesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            Proview.Scion.QuerySubscriptionWithDatesResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionWithDates(inValue);
            return retVal.Body.QuerySubscriptionWithDatesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionWithDatesResponse> Proview.Scion.ScionSoap.QuerySubscriptionWithDatesAsync(Proview.Scion.QuerySubscriptionWithDatesRequest request) {
            return base.Channel.QuerySubscriptionWithDatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionWithDatesResponse> QuerySubscriptionWithDatesAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            Proview.Scion.QuerySubscriptionWithDatesRequest inValue = new Proview.Scion.QuerySubscriptionWithDatesRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionWithDatesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionWithDatesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionWithDatesCarbonResponse Proview.Scion.ScionSoap.QuerySubscriptionWithDatesCarbon(Proview.Scion.QuerySubscriptionWithDatesCarbonRequest request) {
            return base.Channel.QuerySubscriptionWithDatesCarbon(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionWithDatesCarbon(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionWithDatesCarbonRequest inValue = new Proview.Scion.QuerySubscriptionWithDatesCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionWithDatesCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            Proview.Scion.QuerySubscriptionWithDatesCarbonResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionWithDatesCarbon(inValue);
            return retVal.Body.QuerySubscriptionWithDatesCarbonResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionWithDatesCarbonResponse> Proview.Scion.ScionSoap.QuerySubscriptionWithDatesCarbonAsync(Proview.Scion.QuerySubscriptionWithDatesCarbonRequest request) {
            return base.Channel.QuerySubscriptionWithDatesCarbonAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionWithDatesCarbonResponse> QuerySubscriptionWithDatesCarbonAsync(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionWithDatesCarbonRequest inValue = new Proview.Scion.QuerySubscriptionWithDatesCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionWithDatesCarbonRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.irnEngine = irnEngine;
            inValue.Body.returnDocAssemblyIDs = returnDocAssemblyIDs;
            inValue.Body.permissibleUnitsToFind = permissibleUnitsToFind;
            inValue.Body.cpid = cpid;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionWithDatesCarbonAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.UpdateUserAttributesResponse Proview.Scion.ScionSoap.UpdateUserAttributes(Proview.Scion.UpdateUserAttributesRequest request) {
            return base.Channel.UpdateUserAttributes(request);
        }
        
        public System.Xml.XmlElement UpdateUserAttributes(string wbid, int sessionID, string firstName, string lastName, string emailAddress) {
            Proview.Scion.UpdateUserAttributesRequest inValue = new Proview.Scion.UpdateUserAttributesRequest();
            inValue.Body = new Proview.Scion.UpdateUserAttributesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.firstName = firstName;
            inValue.Body.lastName = lastName;
            inValue.Body.emailAddress = emailAddress;
            Proview.Scion.UpdateUserAttributesResponse retVal = ((Proview.Scion.ScionSoap)(this)).UpdateUserAttributes(inValue);
            return retVal.Body.UpdateUserAttributesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.UpdateUserAttributesResponse> Proview.Scion.ScionSoap.UpdateUserAttributesAsync(Proview.Scion.UpdateUserAttributesRequest request) {
            return base.Channel.UpdateUserAttributesAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.UpdateUserAttributesResponse> UpdateUserAttributesAsync(string wbid, int sessionID, string firstName, string lastName, string emailAddress) {
            Proview.Scion.UpdateUserAttributesRequest inValue = new Proview.Scion.UpdateUserAttributesRequest();
            inValue.Body = new Proview.Scion.UpdateUserAttributesRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            inValue.Body.firstName = firstName;
            inValue.Body.lastName = lastName;
            inValue.Body.emailAddress = emailAddress;
            return ((Proview.Scion.ScionSoap)(this)).UpdateUserAttributesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.GetIPAddressResponse Proview.Scion.ScionSoap.GetIPAddress(Proview.Scion.GetIPAddressRequest request) {
            return base.Channel.GetIPAddress(request);
        }
        
        public System.Xml.XmlElement GetIPAddress() {
            Proview.Scion.GetIPAddressRequest inValue = new Proview.Scion.GetIPAddressRequest();
            inValue.Body = new Proview.Scion.GetIPAddressRequestBody();
            Proview.Scion.GetIPAddressResponse retVal = ((Proview.Scion.ScionSoap)(this)).GetIPAddress(inValue);
            return retVal.Body.GetIPAddressResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.GetIPAddressResponse> Proview.Scion.ScionSoap.GetIPAddressAsync(Proview.Scion.GetIPAddressRequest request) {
            return base.Channel.GetIPAddressAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.GetIPAddressResponse> GetIPAddressAsync() {
            Proview.Scion.GetIPAddressRequest inValue = new Proview.Scion.GetIPAddressRequest();
            inValue.Body = new Proview.Scion.GetIPAddressRequestBody();
            return ((Proview.Scion.ScionSoap)(this)).GetIPAddressAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.GetValidAuthTokenResponse Proview.Scion.ScionSoap.GetValidAuthToken(Proview.Scion.GetValidAuthTokenRequest request) {
            return base.Channel.GetValidAuthToken(request);
        }
        
        public System.Xml.XmlElement GetValidAuthToken(string wbid, int sessionID) {
            Proview.Scion.GetValidAuthTokenRequest inValue = new Proview.Scion.GetValidAuthTokenRequest();
            inValue.Body = new Proview.Scion.GetValidAuthTokenRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            Proview.Scion.GetValidAuthTokenResponse retVal = ((Proview.Scion.ScionSoap)(this)).GetValidAuthToken(inValue);
            return retVal.Body.GetValidAuthTokenResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.GetValidAuthTokenResponse> Proview.Scion.ScionSoap.GetValidAuthTokenAsync(Proview.Scion.GetValidAuthTokenRequest request) {
            return base.Channel.GetValidAuthTokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.GetValidAuthTokenResponse> GetValidAuthTokenAsync(string wbid, int sessionID) {
            Proview.Scion.GetValidAuthTokenRequest inValue = new Proview.Scion.GetValidAuthTokenRequest();
            inValue.Body = new Proview.Scion.GetValidAuthTokenRequestBody();
            inValue.Body.wbid = wbid;
            inValue.Body.sessionID = sessionID;
            return ((Proview.Scion.ScionSoap)(this)).GetValidAuthTokenAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionBySystemIDResponse Proview.Scion.ScionSoap.QuerySubscriptionBySystemID(Proview.Scion.QuerySubscriptionBySystemIDRequest request) {
            return base.Channel.QuerySubscriptionBySystemID(request);
        }

        public System.Xml.XmlElement QuerySubscriptionBySystemID(string ApplicationID, string ScionSystemID, string PubsToFind) {
            Proview.Scion.QuerySubscriptionBySystemIDRequest inValue = new Proview.Scion.QuerySubscriptionBySystemIDRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionBySystemIDRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.ScionSystemID = ScionSystemID;
            inValue.Body.PubsToFind = PubsToFind;
            Proview.Scion.QuerySubscriptionBySystemIDResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionBySystemID(inValue);
            return retVal.Body.QuerySubscriptionBySystemIDResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionBySystemIDResponse> Proview.Scion.ScionSoap.QuerySubscriptionBySystemIDAsync(Proview.Scion.QuerySubscriptionBySystemIDRequest request) {
            return base.Channel.QuerySubscriptionBySystemIDAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionBySystemIDResponse> QuerySubscriptionBySystemIDAsync(string ApplicationID, string ScionSystemID, string PubsToFind) {
            Proview.Scion.QuerySubscriptionBySystemIDRequest inValue = new Proview.Scion.QuerySubscriptionBySystemIDRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionBySystemIDRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.ScionSystemID = ScionSystemID;
            inValue.Body.PubsToFind = PubsToFind;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionBySystemIDAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionBySystemIDCarbonResponse Proview.Scion.ScionSoap.QuerySubscriptionBySystemIDCarbon(Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest request) {
            return base.Channel.QuerySubscriptionBySystemIDCarbon(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionBySystemIDCarbon(string ApplicationID, string ScionSystemID, string PubsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest inValue = new Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionBySystemIDCarbonRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.ScionSystemID = ScionSystemID;
            inValue.Body.PubsToFind = PubsToFind;
            inValue.Body.cpid = cpid;
            Proview.Scion.QuerySubscriptionBySystemIDCarbonResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionBySystemIDCarbon(inValue);
            return retVal.Body.QuerySubscriptionBySystemIDCarbonResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionBySystemIDCarbonResponse> Proview.Scion.ScionSoap.QuerySubscriptionBySystemIDCarbonAsync(Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest request) {
            return base.Channel.QuerySubscriptionBySystemIDCarbonAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionBySystemIDCarbonResponse> QuerySubscriptionBySystemIDCarbonAsync(string ApplicationID, string ScionSystemID, string PubsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest inValue = new Proview.Scion.QuerySubscriptionBySystemIDCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionBySystemIDCarbonRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.ScionSystemID = ScionSystemID;
            inValue.Body.PubsToFind = PubsToFind;
            inValue.Body.cpid = cpid;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionBySystemIDCarbonAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionByUserIDResponse Proview.Scion.ScionSoap.QuerySubscriptionByUserID(Proview.Scion.QuerySubscriptionByUserIDRequest request) {
            return base.Channel.QuerySubscriptionByUserID(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionByUserID(string ApplicationID, string EndUserID, string PubsToFind) {
            Proview.Scion.QuerySubscriptionByUserIDRequest inValue = new Proview.Scion.QuerySubscriptionByUserIDRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionByUserIDRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.EndUserID = EndUserID;
            inValue.Body.PubsToFind = PubsToFind;
            Proview.Scion.QuerySubscriptionByUserIDResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionByUserID(inValue);
            return retVal.Body.QuerySubscriptionByUserIDResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionByUserIDResponse> Proview.Scion.ScionSoap.QuerySubscriptionByUserIDAsync(Proview.Scion.QuerySubscriptionByUserIDRequest request) {
            return base.Channel.QuerySubscriptionByUserIDAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionByUserIDResponse> QuerySubscriptionByUserIDAsync(string ApplicationID, string EndUserID, string PubsToFind) {
            Proview.Scion.QuerySubscriptionByUserIDRequest inValue = new Proview.Scion.QuerySubscriptionByUserIDRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionByUserIDRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.EndUserID = EndUserID;
            inValue.Body.PubsToFind = PubsToFind;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionByUserIDAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Proview.Scion.QuerySubscriptionByUserIDCarbonResponse Proview.Scion.ScionSoap.QuerySubscriptionByUserIDCarbon(Proview.Scion.QuerySubscriptionByUserIDCarbonRequest request) {
            return base.Channel.QuerySubscriptionByUserIDCarbon(request);
        }
        
        public System.Xml.XmlElement QuerySubscriptionByUserIDCarbon(string ApplicationID, string EndUserID, string PubsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionByUserIDCarbonRequest inValue = new Proview.Scion.QuerySubscriptionByUserIDCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionByUserIDCarbonRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.EndUserID = EndUserID;
            inValue.Body.PubsToFind = PubsToFind;
            inValue.Body.cpid = cpid;
            Proview.Scion.QuerySubscriptionByUserIDCarbonResponse retVal = ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionByUserIDCarbon(inValue);
            return retVal.Body.QuerySubscriptionByUserIDCarbonResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionByUserIDCarbonResponse> Proview.Scion.ScionSoap.QuerySubscriptionByUserIDCarbonAsync(Proview.Scion.QuerySubscriptionByUserIDCarbonRequest request) {
            return base.Channel.QuerySubscriptionByUserIDCarbonAsync(request);
        }
        
        public System.Threading.Tasks.Task<Proview.Scion.QuerySubscriptionByUserIDCarbonResponse> QuerySubscriptionByUserIDCarbonAsync(string ApplicationID, string EndUserID, string PubsToFind, string cpid) {
            Proview.Scion.QuerySubscriptionByUserIDCarbonRequest inValue = new Proview.Scion.QuerySubscriptionByUserIDCarbonRequest();
            inValue.Body = new Proview.Scion.QuerySubscriptionByUserIDCarbonRequestBody();
            inValue.Body.ApplicationID = ApplicationID;
            inValue.Body.EndUserID = EndUserID;
            inValue.Body.PubsToFind = PubsToFind;
            inValue.Body.cpid = cpid;
            return ((Proview.Scion.ScionSoap)(this)).QuerySubscriptionByUserIDCarbonAsync(inValue);
        }
    }
}
