/*
 * Binds EntityBR to secCompanyLogin by naming the entity in the base constructor call; no other
 * members are added.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompanyLogin: the uniform members of EntityBR.</summary>
    public class secCompanyLoginsBR : EntityBR<secCompanyLogin, secCompanyLoginsBR>
    {
        public secCompanyLoginsBR() : base("secCompanyLogin")
        {
        }

        /// <summary>
        /// Copies the caller's flag into the base's PreventSecurity.
        /// </summary>
        public secCompanyLoginsBR(bool preventSecurity) : base("secCompanyLogin")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
