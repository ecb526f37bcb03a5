namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCoupon: the uniform members of EntityBR.</summary>
    public class secCouponsBR : EntityBR<secCoupon, secCouponsBR>
    {
        public secCouponsBR() : base("secCoupon")
        {
        }

        public secCouponsBR(bool preventSecurity) : base("secCoupon")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
