/*
 * Binds secFeaurePrice to the generic EntityBR base under the entity key "secFeaurePrice". Both
 * constructors pass the same key.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secFeaurePrice: the uniform members of EntityBR.</summary>
    public class secFeaurePricesBR : EntityBR<secFeaurePrice, secFeaurePricesBR>
    {
        public secFeaurePricesBR() : base("secFeaurePrice")
        {
        }

        public secFeaurePricesBR(bool preventSecurity) : base("secFeaurePrice")
        {
            // Assigned after the base constructor has run, so the caller's value wins over any
            // value set there.
            this.PreventSecurity = preventSecurity;
        }
    }
}
