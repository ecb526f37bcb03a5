namespace ELDETEC.Integrations.ResearchAndLearning.Registration {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    /// <summary>
    /// Service definition of the Registration service (mostly just used for LogEvent methods)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://register.example/research_register", ConfigurationName="Registration.Research_RegisterSoap")]
    public interface Research_RegisterSoap {
        
        // CODEGEN: Generating message contract since the operation LogEvent is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://register.example/research_register/LogEvent", ReplyAction="*")]
        LogEventResponse LogEvent(LogEventRequest request);
        
        // CODEGEN: Generating message contract since the operation LogEvent is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://register.example/research_register/LogEvent", ReplyAction="*")]
        System.Threading.Tasks.Task<LogEventResponse> LogEventAsync(LogEventRequest request);
    }
}
