using System.Xml.Serialization;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Proview.Scion;

/// <summary>
/// Service definition of Scion Authentication
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="https://signin.example/authservice/", ConfigurationName="ScionSoap")]
public interface ScionSoap {
    
    // CODEGEN: Generating message contract since the operation ApplicationProperties is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/ApplicationProperties", ReplyAction="*")]
    ApplicationPropertiesResponse ApplicationProperties(ApplicationPropertiesRequest request);
    
    // CODEGEN: Generating message contract since the operation ApplicationProperties is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/ApplicationProperties", ReplyAction="*")]
    System.Threading.Tasks.Task<ApplicationPropertiesResponse> ApplicationPropertiesAsync(ApplicationPropertiesRequest request);
    
    // CODEGEN: Generating message contract since the operation ExchangeCredentials is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/ExchangeCredentials", ReplyAction="*")]
    ExchangeCredentialsResponse ExchangeCredentials(ExchangeCredentialsRequest request);
    
    // CODEGEN: Generating message contract since the operation ExchangeCredentials is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/ExchangeCredentials", ReplyAction="*")]
    System.Threading.Tasks.Task<ExchangeCredentialsResponse> ExchangeCredentialsAsync(ExchangeCredentialsRequest request);
    
    // CODEGEN: Generating message contract since the operation GetUserAttributes is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetUserAttributes", ReplyAction="*")]
    GetUserAttributesResponse GetUserAttributes(GetUserAttributesRequest request);
    
    // CODEGEN: Generating message contract since the operation GetUserAttributes is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetUserAttributes", ReplyAction="*")]
    System.Threading.Tasks.Task<GetUserAttributesResponse> GetUserAttributesAsync(GetUserAttributesRequest request);
    
    // CODEGEN: Generating message contract since the operation Login is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/Login", ReplyAction="*")]
    LoginResponse Login(LoginRequest request);
    
    // CODEGEN: Generating message contract since the operation Login is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/Login", ReplyAction="*")]
    System.Threading.Tasks.Task<LoginResponse> LoginAsync(LoginRequest request);
    
    // CODEGEN: Generating message contract since the operation LoginToken is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/LoginToken", ReplyAction="*")]
    LoginTokenResponse LoginToken(LoginTokenRequest request);
    
    // CODEGEN: Generating message contract since the operation LoginToken is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/LoginToken", ReplyAction="*")]
    System.Threading.Tasks.Task<LoginTokenResponse> LoginTokenAsync(LoginTokenRequest request);
    
    // CODEGEN: Generating message contract since the operation Logout is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/Logout", ReplyAction="*")]
    LogoutResponse Logout(LogoutRequest request);
    
    // CODEGEN: Generating message contract since the operation Logout is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/Logout", ReplyAction="*")]
    System.Threading.Tasks.Task<LogoutResponse> LogoutAsync(LogoutRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscription is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscription", ReplyAction="*")]
    QuerySubscriptionResponse QuerySubscription(QuerySubscriptionRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscription is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscription", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionResponse> QuerySubscriptionAsync(QuerySubscriptionRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionCarbon", ReplyAction="*")]
    QuerySubscriptionCarbonResponse QuerySubscriptionCarbon(QuerySubscriptionCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionCarbon", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionCarbonResponse> QuerySubscriptionCarbonAsync(QuerySubscriptionCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionInSAAS is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionInSAAS", ReplyAction="*")]
    QuerySubscriptionInSAASResponse QuerySubscriptionInSAAS(QuerySubscriptionInSAASRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionInSAAS is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionInSAAS", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionInSAASResponse> QuerySubscriptionInSAASAsync(QuerySubscriptionInSAASRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionInSAASCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionInSAASCarbon", ReplyAction="*")]
    QuerySubscriptionInSAASCarbonResponse QuerySubscriptionInSAASCarbon(QuerySubscriptionInSAASCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionInSAASCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionInSAASCarbon", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionInSAASCarbonResponse> QuerySubscriptionInSAASCarbonAsync(QuerySubscriptionInSAASCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionWithDates is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionWithDates", ReplyAction="*")]
    QuerySubscriptionWithDatesResponse QuerySubscriptionWithDates(QuerySubscriptionWithDatesRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionWithDates is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionWithDates", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionWithDatesResponse> QuerySubscriptionWithDatesAsync(QuerySubscriptionWithDatesRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionWithDatesCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionWithDatesCarbon", ReplyAction="*")]
    QuerySubscriptionWithDatesCarbonResponse QuerySubscriptionWithDatesCarbon(QuerySubscriptionWithDatesCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionWithDatesCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionWithDatesCarbon", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionWithDatesCarbonResponse> QuerySubscriptionWithDatesCarbonAsync(QuerySubscriptionWithDatesCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation UpdateUserAttributes is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/UpdateUserAttributes", ReplyAction="*")]
    UpdateUserAttributesResponse UpdateUserAttributes(UpdateUserAttributesRequest request);
    
    // CODEGEN: Generating message contract since the operation UpdateUserAttributes is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/UpdateUserAttributes", ReplyAction="*")]
    System.Threading.Tasks.Task<UpdateUserAttributesResponse> UpdateUserAttributesAsync(UpdateUserAttributesRequest request);
    
    // CODEGEN: Generating message contract since the operation GetIPAddress is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetIPAddress", ReplyAction="*")]
    GetIPAddressResponse GetIPAddress(GetIPAddressRequest request);
    
    // CODEGEN: Generating message contract since the operation GetIPAddress is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetIPAddress", ReplyAction="*")]
    System.Threading.Tasks.Task<GetIPAddressResponse> GetIPAddressAsync(GetIPAddressRequest request);
    
    // CODEGEN: Generating message contract since the operation GetValidAuthToken is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetValidAuthToken", ReplyAction="*")]
    GetValidAuthTokenResponse GetValidAuthToken(GetValidAuthTokenRequest request);
    
    // CODEGEN: Generating message contract since the operation GetValidAuthToken is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/GetValidAuthToken", ReplyAction="*")]
    System.Threading.Tasks.Task<GetValidAuthTokenResponse> GetValidAuthTokenAsync(GetValidAuthTokenRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionBySystemID is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionBySystemID", ReplyAction="*")]
    QuerySubscriptionBySystemIDResponse QuerySubscriptionBySystemID(QuerySubscriptionBySystemIDRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionBySystemID is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionBySystemID", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionBySystemIDResponse> QuerySubscriptionBySystemIDAsync(QuerySubscriptionBySystemIDRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionBySystemIDCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionBySystemIDCarbon", ReplyAction="*")]
    QuerySubscriptionBySystemIDCarbonResponse QuerySubscriptionBySystemIDCarbon(QuerySubscriptionBySystemIDCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionBySystemIDCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionBySystemIDCarbon", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionBySystemIDCarbonResponse> QuerySubscriptionBySystemIDCarbonAsync(QuerySubscriptionBySystemIDCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionByUserID is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionByUserID", ReplyAction="*")]
    QuerySubscriptionByUserIDResponse QuerySubscriptionByUserID(QuerySubscriptionByUserIDRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionByUserID is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionByUserID", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionByUserIDResponse> QuerySubscriptionByUserIDAsync(QuerySubscriptionByUserIDRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionByUserIDCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionByUserIDCarbon", ReplyAction="*")]
    QuerySubscriptionByUserIDCarbonResponse QuerySubscriptionByUserIDCarbon(QuerySubscriptionByUserIDCarbonRequest request);
    
    // CODEGEN: Generating message contract since the operation QuerySubscriptionByUserIDCarbon is neither RPC nor document wrapped.
    [System.ServiceModel.OperationContractAttribute(Action="https://signin.example/authservice/QuerySubscriptionByUserIDCarbon", ReplyAction="*")]
    System.Threading.Tasks.Task<QuerySubscriptionByUserIDCarbonResponse> QuerySubscriptionByUserIDCarbonAsync(QuerySubscriptionByUserIDCarbonRequest request);
}
