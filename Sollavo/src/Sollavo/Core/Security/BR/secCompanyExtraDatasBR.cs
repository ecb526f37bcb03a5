/*
 * Specialises EntityBR for secCompanyExtraData by passing that name to the base constructor; the
 * class has only its constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompanyExtraData: the uniform members of EntityBR.</summary>
    public class secCompanyExtraDatasBR : EntityBR<secCompanyExtraData, secCompanyExtraDatasBR>
    {
        public secCompanyExtraDatasBR() : base("secCompanyExtraData")
        {
        }

        /// <summary>
        /// Sets the inherited PreventSecurity from the argument once the base constructor has run.
        /// </summary>
        public secCompanyExtraDatasBR(bool preventSecurity) : base("secCompanyExtraData")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
