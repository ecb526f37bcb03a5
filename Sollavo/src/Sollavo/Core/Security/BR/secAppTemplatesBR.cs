/*
 * Binds secAppTemplate to the shared EntityBR rules under the entity key "secAppTemplate".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secAppTemplate: the uniform members of EntityBR.</summary>
    public class secAppTemplatesBR : EntityBR<secAppTemplate, secAppTemplatesBR>
    {
        public secAppTemplatesBR() : base("secAppTemplate")
        {
        }

        public secAppTemplatesBR(bool preventSecurity) : base("secAppTemplate")
        {
            // This is set after the base constructor runs; the parameterless constructor leaves
            // PreventSecurity at its base default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
