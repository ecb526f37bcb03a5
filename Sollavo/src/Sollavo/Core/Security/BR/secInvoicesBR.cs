namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secInvoice: the uniform members of EntityBR.</summary>
    public class secInvoicesBR : EntityBR<secInvoice, secInvoicesBR>
    {
        public secInvoicesBR() : base("secInvoice")
        {
        }

        public secInvoicesBR(bool preventSecurity) : base("secInvoice")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
