/*
 * Supplies secReusableCatalogValue with the inherited EntityBR members, naming the entity
 * "secReusableCatalogValue" to the base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secReusableCatalogValue: the uniform members of EntityBR.</summary>
    public class secReusableCatalogValuesBR : EntityBR<secReusableCatalogValue, secReusableCatalogValuesBR>
    {
        public secReusableCatalogValuesBR() : base("secReusableCatalogValue")
        {
        }

        public secReusableCatalogValuesBR(bool preventSecurity) : base("secReusableCatalogValue")
        {
            // Follows base construction, so whatever PreventSecurity the base set is replaced by
            // this argument.
            this.PreventSecurity = preventSecurity;
        }
    }
}
