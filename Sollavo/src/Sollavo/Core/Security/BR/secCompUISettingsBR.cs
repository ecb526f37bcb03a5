/*
 * Binds EntityBR to secCompUISetting by passing the entity name to the base constructor, and adds
 * no members.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompUISetting: the uniform members of EntityBR.</summary>
    public class secCompUISettingsBR : EntityBR<secCompUISetting, secCompUISettingsBR>
    {
        public secCompUISettingsBR() : base("secCompUISetting")
        {
        }

        /// <summary>
        /// Only this constructor assigns PreventSecurity, taking the value from the caller.
        /// </summary>
        public secCompUISettingsBR(bool preventSecurity) : base("secCompUISetting")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
