/*
 * Binds EntityBR to secInvoiceDetail through the name passed to its base constructor, and adds no
 * other members.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secInvoiceDetail: the uniform members of EntityBR.</summary>
    public class secInvoiceDetailsBR : EntityBR<secInvoiceDetail, secInvoiceDetailsBR>
    {
        public secInvoiceDetailsBR() : base("secInvoiceDetail")
        {
        }

        /// <summary>
        /// Copies the caller's flag into PreventSecurity once the base constructor has run.
        /// </summary>
        public secInvoiceDetailsBR(bool preventSecurity) : base("secInvoiceDetail")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
