/*
 * Ties EntityBR to secFeatureConcept through the name given to its base constructor, and adds no
 * members of its own.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secFeatureConcept: the uniform members of EntityBR.</summary>
    public class secFeatureConceptsBR : EntityBR<secFeatureConcept, secFeatureConceptsBR>
    {
        public secFeatureConceptsBR() : base("secFeatureConcept")
        {
        }

        /// <summary>
        /// Assigns the caller's flag to the base's PreventSecurity after base construction.
        /// </summary>
        public secFeatureConceptsBR(bool preventSecurity) : base("secFeatureConcept")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
