/*
 * Builds the security data context from the connection string registered as
 * SOLLAVOCoreSecurityContext for SOLLAVO.Core.Security. The parameterless constructor passes null
 * as the request, and the other passes the caller's ContextRequest to the lookup.
 */
using SOLLAVO.Core.Configuration;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities; 
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.BR;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Security.BR
{
    public class EFContext : SOLLAVOCoreSecurityContext
    {
        public EFContext() : base(ConfigurationSettings.GetConnectionString("SOLLAVOCoreSecurityContext", "SOLLAVO.Core.Security", null)) { }
        
        public EFContext(SOLLAVO.Core.My.ContextRequest contextRequest) : base(ConfigurationSettings.GetConnectionString("SOLLAVOCoreSecurityContext", "SOLLAVO.Core.Security", contextRequest)) {}
    }
    

} 
