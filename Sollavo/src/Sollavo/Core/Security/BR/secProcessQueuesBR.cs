/*
 * Connects secProcessQueue entities to EntityBR under the name "secProcessQueue".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secProcessQueue: the uniform members of EntityBR.</summary>
    public class secProcessQueuesBR : EntityBR<secProcessQueue, secProcessQueuesBR>
    {
        public secProcessQueuesBR() : base("secProcessQueue")
        {
        }

        public secProcessQueuesBR(bool preventSecurity) : base("secProcessQueue")
        {
            // Assigned after base(...), so the caller's preventSecurity overrides any base
            // default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
