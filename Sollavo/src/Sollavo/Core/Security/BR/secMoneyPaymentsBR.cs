/*
 * Exposes secMoneyPayment through EntityBR, handing "secMoneyPayment" to the base as the entity
 * name.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMoneyPayment: the uniform members of EntityBR.</summary>
    public class secMoneyPaymentsBR : EntityBR<secMoneyPayment, secMoneyPaymentsBR>
    {
        public secMoneyPaymentsBR() : base("secMoneyPayment")
        {
        }

        public secMoneyPaymentsBR(bool preventSecurity) : base("secMoneyPayment")
        {
            // Assigned after the base constructor, so the argument, not the base default, is what
            // remains.
            this.PreventSecurity = preventSecurity;
        }
    }
}
