/*
 * Applies the generic EntityBR rules to secModuleSetting, with the base told the entity name
 * "secModuleSetting".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleSetting: the uniform members of EntityBR.</summary>
    public class secModuleSettingsBR : EntityBR<secModuleSetting, secModuleSettingsBR>
    {
        public secModuleSettingsBR() : base("secModuleSetting")
        {
        }

        public secModuleSettingsBR(bool preventSecurity) : base("secModuleSetting")
        {
            // Follows the base call, so this flag replaces whatever the base constructor left.
            this.PreventSecurity = preventSecurity;
        }
    }
}
