/*
 * Specialises EntityBR for secComModSetting by naming the entity in the base constructor call; the
 * class has nothing else.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secComModSetting: the uniform members of EntityBR.</summary>
    public class secComModSettingsBR : EntityBR<secComModSetting, secComModSettingsBR>
    {
        public secComModSettingsBR() : base("secComModSetting")
        {
        }

        /// <summary>
        /// Lets the caller set the base's PreventSecurity once the base has been constructed.
        /// </summary>
        public secComModSettingsBR(bool preventSecurity) : base("secComModSetting")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
