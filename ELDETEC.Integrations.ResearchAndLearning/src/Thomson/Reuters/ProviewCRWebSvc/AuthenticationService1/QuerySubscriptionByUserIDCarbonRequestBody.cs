namespace Proview.Scion {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="https://signin.example/authservice/")]
    public class QuerySubscriptionByUserIDCarbonRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ApplicationID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string EndUserID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string PubsToFind;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string cpid;
        
        public QuerySubscriptionByUserIDCarbonRequestBody() {
        }
        
        public QuerySubscriptionByUserIDCarbonRequestBody(string ApplicationID, string EndUserID, string PubsToFind, string cpid) {
            this.ApplicationID = ApplicationID;
            this.EndUserID = EndUserID;
            this.PubsToFind = PubsToFind;
            this.cpid = cpid;
        }
    }
}
