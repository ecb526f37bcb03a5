// The client of the SmartChartsSoap service (SmartChartsSoap.cs), over a binding and an address.
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class SmartChartsSoapClient : System.ServiceModel.ClientBase<SmartChartsSoap>, SmartChartsSoap {
    
    public SmartChartsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetColumnInfoResponse SmartChartsSoap.GetColumnInfo(GetColumnInfoRequest request) {
        return base.Channel.GetColumnInfo(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetColumnInfoResponse> SmartChartsSoap.GetColumnInfoAsync(GetColumnInfoRequest request) {
        return base.Channel.GetColumnInfoAsync(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetSelectionValuesResponse SmartChartsSoap.GetSelectionValues(GetSelectionValuesRequest request) {
        return base.Channel.GetSelectionValues(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetSelectionValuesResponse> SmartChartsSoap.GetSelectionValuesAsync(GetSelectionValuesRequest request) {
        return base.Channel.GetSelectionValuesAsync(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetSelectionValuesHierarchyResponse SmartChartsSoap.GetSelectionValuesHierarchy(GetSelectionValuesHierarchyRequest request) {
        return base.Channel.GetSelectionValuesHierarchy(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetSelectionValuesHierarchyResponse> SmartChartsSoap.GetSelectionValuesHierarchyAsync(GetSelectionValuesHierarchyRequest request) {
        return base.Channel.GetSelectionValuesHierarchyAsync(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetSmartChartsDataResponse SmartChartsSoap.GetSmartChartsData(GetSmartChartsDataRequest request) {
        return base.Channel.GetSmartChartsData(request);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetSmartChartsDataResponse> SmartChartsSoap.GetSmartChartsDataAsync(GetSmartChartsDataRequest request) {
        return base.Channel.GetSmartChartsDataAsync(request);
    }
}
