// The message contracts of the SmartChartsSoap service (SmartChartsSoap.cs), in the global
// namespace beside the contract. Every operation takes the caller's authentication and product
// configuration codes and answers with an XML document as a string. SmartChartsResolver calls only
// GetSmartChartsData, with the selection values (Year > TPPProduct > Form > Line) and the two
// members before them empty.

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetColumnInfoRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetColumnInfo", Namespace="https://charts.example/", Order=0)]
    public GetColumnInfoRequestBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetColumnInfoRequestBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string authenticationCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string productConfigCode;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetColumnInfoResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetColumnInfoResponse", Namespace="https://charts.example/", Order=0)]
    public GetColumnInfoResponseBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetColumnInfoResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string GetColumnInfoResult;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSelectionValuesRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSelectionValues", Namespace="https://charts.example/", Order=0)]
    public GetSelectionValuesRequestBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSelectionValuesRequestBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string authenticationCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string productConfigCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string selectionValues;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSelectionValuesResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSelectionValuesResponse", Namespace="https://charts.example/", Order=0)]
    public GetSelectionValuesResponseBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSelectionValuesResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string GetSelectionValuesResult;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSelectionValuesHierarchyRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSelectionValuesHierarchy", Namespace="https://charts.example/", Order=0)]
    public GetSelectionValuesHierarchyRequestBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSelectionValuesHierarchyRequestBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string authenticationCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string productConfigCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string selectionValues;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSelectionValuesHierarchyResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSelectionValuesHierarchyResponse", Namespace="https://charts.example/", Order=0)]
    public GetSelectionValuesHierarchyResponseBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSelectionValuesHierarchyResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string GetSelectionValuesHierarchyResult;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSmartChartsDataRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSmartChartsData", Namespace="https://charts.example/", Order=0)]
    public GetSmartChartsDataRequestBody Body;
    
    public GetSmartChartsDataRequest() {
    }
    
    public GetSmartChartsDataRequest(GetSmartChartsDataRequestBody Body) {
        this.Body = Body;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSmartChartsDataRequestBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string authenticationCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
    public string productConfigCode;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
    public string columns;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
    public string filter;
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
    public string selectionValues;
    
    public GetSmartChartsDataRequestBody() {
    }
    
    public GetSmartChartsDataRequestBody(string authenticationCode, string productConfigCode, string columns, string filter, string selectionValues) {
        this.authenticationCode = authenticationCode;
        this.productConfigCode = productConfigCode;
        this.columns = columns;
        this.filter = filter;
        this.selectionValues = selectionValues;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
public class GetSmartChartsDataResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSmartChartsDataResponse", Namespace="https://charts.example/", Order=0)]
    public GetSmartChartsDataResponseBody Body;
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Runtime.Serialization.DataContractAttribute(Namespace="https://charts.example/")]
public class GetSmartChartsDataResponseBody {
    
    [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
    public string GetSmartChartsDataResult;
}
