/*
 * Binds secModuleRole to the shared EntityBR business rules under the name "secModuleRole", adding
 * only two constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleRole: the uniform members of EntityBR.</summary>
    public class secModuleRolesBR : EntityBR<secModuleRole, secModuleRolesBR>
    {
        public secModuleRolesBR() : base("secModuleRole")
        {
        }

        public secModuleRolesBR(bool preventSecurity) : base("secModuleRole")
        {
            // Only this constructor sets PreventSecurity; the parameterless one leaves the base
            // value as it is.
            this.PreventSecurity = preventSecurity;
        }
    }
}
