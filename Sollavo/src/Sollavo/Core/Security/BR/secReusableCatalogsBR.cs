/*
 * Binds secReusableCatalog to EntityBR, handing "secReusableCatalog" to the base as its entity
 * name.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secReusableCatalog: the uniform members of EntityBR.</summary>
    public class secReusableCatalogsBR : EntityBR<secReusableCatalog, secReusableCatalogsBR>
    {
        public secReusableCatalogsBR() : base("secReusableCatalog")
        {
        }

        public secReusableCatalogsBR(bool preventSecurity) : base("secReusableCatalog")
        {
            // Set once the base constructor has run, so the caller's flag overrides the base's
            // value.
            this.PreventSecurity = preventSecurity;
        }
    }
}
