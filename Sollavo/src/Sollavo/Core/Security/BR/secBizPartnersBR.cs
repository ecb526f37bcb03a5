/*
 * Binds secBizPartner to the shared EntityBR rules under the entity key "secBizPartner".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secBizPartner: the uniform members of EntityBR.</summary>
    public class secBizPartnersBR : EntityBR<secBizPartner, secBizPartnersBR>
    {
        public secBizPartnersBR() : base("secBizPartner")
        {
        }

        public secBizPartnersBR(bool preventSecurity) : base("secBizPartner")
        {
            // This is applied once the base constructor has run; without this argument
            // PreventSecurity keeps whatever EntityBR sets.
            this.PreventSecurity = preventSecurity;
        }
    }
}
