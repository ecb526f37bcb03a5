/*
 * Exposes secSyncMatchDef through EntityBR under the entity name "secSyncMatchDef".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSyncMatchDef: the uniform members of EntityBR.</summary>
    public class secSyncMatchDefsBR : EntityBR<secSyncMatchDef, secSyncMatchDefsBR>
    {
        public secSyncMatchDefsBR() : base("secSyncMatchDef")
        {
        }

        public secSyncMatchDefsBR(bool preventSecurity) : base("secSyncMatchDef")
        {
            // Set after base construction, so the given flag overrides whatever the base assigned.
            this.PreventSecurity = preventSecurity;
        }
    }
}
