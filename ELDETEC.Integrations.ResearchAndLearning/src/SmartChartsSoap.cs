using System.Xml.Serialization;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

/// <summary>
/// Service definition of SmartCharts
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="https://charts.example/", ConfigurationName="SmartChartsSoap")]
public interface SmartChartsSoap {
    
    // CODEGEN: Generating message contract since the operation GetColumnInfo is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetColumnInfo", ReplyAction="*")]
    GetColumnInfoResponse GetColumnInfo(GetColumnInfoRequest request);
    
    // CODEGEN: Generating message contract since the operation GetColumnInfo is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetColumnInfo", ReplyAction="*")]
    System.Threading.Tasks.Task<GetColumnInfoResponse> GetColumnInfoAsync(GetColumnInfoRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSelectionValues is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSelectionValues", ReplyAction="*")]
    GetSelectionValuesResponse GetSelectionValues(GetSelectionValuesRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSelectionValues is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSelectionValues", ReplyAction="*")]
    System.Threading.Tasks.Task<GetSelectionValuesResponse> GetSelectionValuesAsync(GetSelectionValuesRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSelectionValuesHierarchy is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSelectionValuesHierarchy", ReplyAction="*")]
    GetSelectionValuesHierarchyResponse GetSelectionValuesHierarchy(GetSelectionValuesHierarchyRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSelectionValuesHierarchy is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSelectionValuesHierarchy", ReplyAction="*")]
    System.Threading.Tasks.Task<GetSelectionValuesHierarchyResponse> GetSelectionValuesHierarchyAsync(GetSelectionValuesHierarchyRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSmartChartsData is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSmartChartsData", ReplyAction="*")]
    GetSmartChartsDataResponse GetSmartChartsData(GetSmartChartsDataRequest request);
    
    // CODEGEN: Generating message contract since the operation GetSmartChartsData is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://charts.example/GetSmartChartsData", ReplyAction="*")]
    System.Threading.Tasks.Task<GetSmartChartsDataResponse> GetSmartChartsDataAsync(GetSmartChartsDataRequest request);
}
