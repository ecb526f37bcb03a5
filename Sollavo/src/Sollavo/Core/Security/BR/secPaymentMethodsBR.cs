/*
 * Applies EntityBR to secPaymentMethod, with "secPaymentMethod" the name given to the base
 * constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secPaymentMethod: the uniform members of EntityBR.</summary>
    public class secPaymentMethodsBR : EntityBR<secPaymentMethod, secPaymentMethodsBR>
    {
        public secPaymentMethodsBR() : base("secPaymentMethod")
        {
        }

        public secPaymentMethodsBR(bool preventSecurity) : base("secPaymentMethod")
        {
            // Runs after the base constructor returns, so the passed flag replaces the base's
            // choice.
            this.PreventSecurity = preventSecurity;
        }
    }
}
