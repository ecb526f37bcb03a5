/*
 * Binds the generic EntityBR rules to secGeoZipCode under the key "secGeoZipCode"; the second
 * constructor also sets PreventSecurity.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secGeoZipCode: the uniform members of EntityBR.</summary>
    public class secGeoZipCodesBR : EntityBR<secGeoZipCode, secGeoZipCodesBR>
    {
        public secGeoZipCodesBR() : base("secGeoZipCode")
        {
        }

        public secGeoZipCodesBR(bool preventSecurity) : base("secGeoZipCode")
        {
            // The base constructor has already run here, so this value overrides any default it
            // set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
