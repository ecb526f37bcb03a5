/*
 * Binds secModuleUser to the shared EntityBR business rules under the name "secModuleUser", adding
 * only two constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleUser: the uniform members of EntityBR.</summary>
    public class secModuleUsersBR : EntityBR<secModuleUser, secModuleUsersBR>
    {
        public secModuleUsersBR() : base("secModuleUser")
        {
        }

        public secModuleUsersBR(bool preventSecurity) : base("secModuleUser")
        {
            // Only this constructor sets PreventSecurity; the parameterless one leaves the base
            // value as it is.
            this.PreventSecurity = preventSecurity;
        }
    }
}
