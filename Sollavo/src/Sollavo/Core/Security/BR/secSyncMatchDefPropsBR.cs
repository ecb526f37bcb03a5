/*
 * Binds secSyncMatchDefProp entities to EntityBR, passing "secSyncMatchDefProp" to the base from
 * both constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSyncMatchDefProp: the uniform members of EntityBR.</summary>
    public class secSyncMatchDefPropsBR : EntityBR<secSyncMatchDefProp, secSyncMatchDefPropsBR>
    {
        public secSyncMatchDefPropsBR() : base("secSyncMatchDefProp")
        {
        }

        public secSyncMatchDefPropsBR(bool preventSecurity) : base("secSyncMatchDefProp")
        {
            // The assignment follows the base call, so the argument replaces the base's value.
            this.PreventSecurity = preventSecurity;
        }
    }
}
