/*
 * Wraps secSyncIntegrator in EntityBR, with "secSyncIntegrator" passed to the base as entity name.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSyncIntegrator: the uniform members of EntityBR.</summary>
    public class secSyncIntegratorsBR : EntityBR<secSyncIntegrator, secSyncIntegratorsBR>
    {
        public secSyncIntegratorsBR() : base("secSyncIntegrator")
        {
        }

        public secSyncIntegratorsBR(bool preventSecurity) : base("secSyncIntegrator")
        {
            // Assigned after base construction, so this value replaces whatever the base set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
