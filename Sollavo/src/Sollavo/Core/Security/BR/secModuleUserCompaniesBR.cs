/*
 * Binds secModuleUserCompany entities to EntityBR, naming them "secModuleUserCompany" to the base
 * constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleUserCompany: the uniform members of EntityBR.</summary>
    public class secModuleUserCompaniesBR : EntityBR<secModuleUserCompany, secModuleUserCompaniesBR>
    {
        public secModuleUserCompaniesBR() : base("secModuleUserCompany")
        {
        }

        public secModuleUserCompaniesBR(bool preventSecurity) : base("secModuleUserCompany")
        {
            // Set after base(...) returns; the parameterless constructor keeps the base's own
            // PreventSecurity value instead.
            this.PreventSecurity = preventSecurity;
        }
    }
}
