/*
 * Specialises EntityBR for secInvPaymentFile by passing the entity name to the base constructor;
 * the class has only constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secInvPaymentFile: the uniform members of EntityBR.</summary>
    public class secInvPaymentFilesBR : EntityBR<secInvPaymentFile, secInvPaymentFilesBR>
    {
        public secInvPaymentFilesBR() : base("secInvPaymentFile")
        {
        }

        /// <summary>
        /// Sets the base's PreventSecurity from the argument; without this constructor the base's
        /// default applies.
        /// </summary>
        public secInvPaymentFilesBR(bool preventSecurity) : base("secInvPaymentFile")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
