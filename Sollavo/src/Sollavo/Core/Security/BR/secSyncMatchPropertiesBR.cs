/*
 * Connects secSyncMatchProperty to the shared EntityBR members, registered with the base as
 * "secSyncMatchProperty".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSyncMatchProperty: the uniform members of EntityBR.</summary>
    public class secSyncMatchPropertiesBR : EntityBR<secSyncMatchProperty, secSyncMatchPropertiesBR>
    {
        public secSyncMatchPropertiesBR() : base("secSyncMatchProperty")
        {
        }

        public secSyncMatchPropertiesBR(bool preventSecurity) : base("secSyncMatchProperty")
        {
            // Runs after the base constructor, so the caller's preventSecurity replaces the base
            // default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
