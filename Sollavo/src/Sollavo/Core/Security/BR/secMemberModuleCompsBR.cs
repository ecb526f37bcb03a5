/*
 * Binds secMemberModuleComp to EntityBR under the entity name "secMemberModuleComp"; both
 * constructors pass that same name.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMemberModuleComp: the uniform members of EntityBR.</summary>
    public class secMemberModuleCompsBR : EntityBR<secMemberModuleComp, secMemberModuleCompsBR>
    {
        public secMemberModuleCompsBR() : base("secMemberModuleComp")
        {
        }

        public secMemberModuleCompsBR(bool preventSecurity) : base("secMemberModuleComp")
        {
            // Set only after base construction, so this value replaces any default the base chose.
            this.PreventSecurity = preventSecurity;
        }
    }
}
