/*
 * Ties EntityBR to secInvoicePayment by handing that name to the base constructor; the class
 * declares only its constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secInvoicePayment: the uniform members of EntityBR.</summary>
    public class secInvoicePaymentsBR : EntityBR<secInvoicePayment, secInvoicePaymentsBR>
    {
        public secInvoicePaymentsBR() : base("secInvoicePayment")
        {
        }

        /// <summary>
        /// Only this constructor assigns the inherited PreventSecurity, taking it from the caller.
        /// </summary>
        public secInvoicePaymentsBR(bool preventSecurity) : base("secInvoicePayment")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
