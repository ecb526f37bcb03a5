/*
 * Connects secMembershipModule entities to EntityBR, with "secMembershipModule" as the name handed
 * to the base constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMembershipModule: the uniform members of EntityBR.</summary>
    public class secMembershipModulesBR : EntityBR<secMembershipModule, secMembershipModulesBR>
    {
        public secMembershipModulesBR() : base("secMembershipModule")
        {
        }

        public secMembershipModulesBR(bool preventSecurity) : base("secMembershipModule")
        {
            // Both constructors share the base call; only this one also sets PreventSecurity,
            // after the base has run.
            this.PreventSecurity = preventSecurity;
        }
    }
}
