/*
 * Exposes secMemLevelFeature records through EntityBR, passing "secMemLevelFeature" as the entity
 * name to the base constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMemLevelFeature: the uniform members of EntityBR.</summary>
    public class secMemLevelFeaturesBR : EntityBR<secMemLevelFeature, secMemLevelFeaturesBR>
    {
        public secMemLevelFeaturesBR() : base("secMemLevelFeature")
        {
        }

        public secMemLevelFeaturesBR(bool preventSecurity) : base("secMemLevelFeature")
        {
            // The parameterless constructor leaves PreventSecurity as the base sets it; this one
            // assigns it once base construction is done.
            this.PreventSecurity = preventSecurity;
        }
    }
}
