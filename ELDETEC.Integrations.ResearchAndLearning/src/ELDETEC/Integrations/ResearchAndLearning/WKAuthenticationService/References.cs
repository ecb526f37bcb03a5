namespace Proview.Scion {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionInSAASCarbonRequestBody : object {
        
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
        
        public QuerySubscriptionInSAASCarbonRequestBody() {
        }
        
        public QuerySubscriptionInSAASCarbonRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
            this.cpid = cpid;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionWithDatesRequestBody : object {
        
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
        
        public QuerySubscriptionWithDatesRequestBody() {
        }
        
        public QuerySubscriptionWithDatesRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind) {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionWithDatesCarbonRequestBody : object {
        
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
        
        public QuerySubscriptionWithDatesCarbonRequestBody() {
        }
        
        public QuerySubscriptionWithDatesCarbonRequestBody(string wbid, int sessionID, string irnEngine, bool returnDocAssemblyIDs, string permissibleUnitsToFind, string cpid) {
            this.wbid = wbid;
            this.sessionID = sessionID;
            this.irnEngine = irnEngine;
            this.returnDocAssemblyIDs = returnDocAssemblyIDs;
            this.permissibleUnitsToFind = permissibleUnitsToFind;
            this.cpid = cpid;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionBySystemIDRequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ApplicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ScionSystemID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PubsToFind;
        
        public QuerySubscriptionBySystemIDRequestBody() {
        }
        
        public QuerySubscriptionBySystemIDRequestBody(string ApplicationID, string ScionSystemID, string PubsToFind) {
            this.ApplicationID = ApplicationID;
            this.ScionSystemID = ScionSystemID;
            this.PubsToFind = PubsToFind;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionBySystemIDCarbonRequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ApplicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ScionSystemID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PubsToFind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string cpid;
        
        public QuerySubscriptionBySystemIDCarbonRequestBody() {
        }
        
        public QuerySubscriptionBySystemIDCarbonRequestBody(string ApplicationID, string ScionSystemID, string PubsToFind, string cpid) {
            this.ApplicationID = ApplicationID;
            this.ScionSystemID = ScionSystemID;
            this.PubsToFind = PubsToFind;
            this.cpid = cpid;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class QuerySubscriptionByUserIDRequestBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ApplicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string EndUserID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PubsToFind;
        
        public QuerySubscriptionByUserIDRequestBody() {
        }
        
        public QuerySubscriptionByUserIDRequestBody(string ApplicationID, string EndUserID, string PubsToFind) {
            this.ApplicationID = ApplicationID;
            this.EndUserID = EndUserID;
            this.PubsToFind = PubsToFind;
        }
    }
}
