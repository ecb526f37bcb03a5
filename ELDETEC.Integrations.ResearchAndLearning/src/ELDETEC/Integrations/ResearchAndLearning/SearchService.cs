namespace Proview.Scion
{
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class ExchangeCredentialsRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string applicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string userID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string password;
        
        public ExchangeCredentialsRequestBody()
        {
        }
        
        public ExchangeCredentialsRequestBody(string applicationID, string userID, string password)
        {
            this.applicationID = applicationID;
            this.userID = userID;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LoginRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string applicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string userID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ds9;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ipAddress;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string engine;
        
        public LoginRequestBody()
        {
        }
        
        public LoginRequestBody(string applicationID, string userID, string password, string ds9, string ipAddress, string engine)
        {
            this.applicationID = applicationID;
            this.userID = userID;
            this.password = password;
            this.ds9 = ds9;
            this.ipAddress = ipAddress;
            this.engine = engine;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class LoginTokenRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string applicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string userID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ds9;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ipAddress;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string engine;
        
        public LoginTokenRequestBody()
        {
        }
        
        public LoginTokenRequestBody(string applicationID, string userID, string password, string ds9, string ipAddress, string engine)
        {
            this.applicationID = applicationID;
            this.userID = userID;
            this.password = password;
            this.ds9 = ds9;
            this.ipAddress = ipAddress;
            this.engine = engine;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string irnEngine;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool returnDocAssemblyIDs;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string permissibleUnitsToFind;
        
        public QuerySubscriptionRequestBody()
        {
        }
        
        public QuerySubscriptionRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind)
        {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionCarbonRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string irnEngine;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool returnDocAssemblyIDs;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string permissibleUnitsToFind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string cpid;
        
        public QuerySubscriptionCarbonRequestBody()
        {
        }
        
        public QuerySubscriptionCarbonRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid)
        {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
            this.cpid = cpid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionInSAASRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string wbid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int sessionID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string irnEngine;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool returnDocAssemblyIDs;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string permissibleUnitsToFind;
        
        public QuerySubscriptionInSAASRequestBody()
        {
        }
        
        public QuerySubscriptionInSAASRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind)
        {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
        }
    }
}
