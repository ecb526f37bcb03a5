/*
 * Business rules for secUserPayment. Both constructors pass the name "secUserPayment" to EntityBR,
 * and CompositeKeyNames is not overridden.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secUserPayment: the uniform members of EntityBR.</summary>
    public class secUserPaymentsBR : EntityBR<secUserPayment, secUserPaymentsBR>
    {
        public secUserPaymentsBR() : base("secUserPayment")
        {
        }

        public secUserPaymentsBR(bool preventSecurity) : base("secUserPayment")
        {
            // Assigned after the base constructor has finished, so base construction runs with
            // PreventSecurity still at its default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
