/*
 * Gives secSettingValue the shared EntityBR behavior, registered with the base as
 * "secSettingValue".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSettingValue: the uniform members of EntityBR.</summary>
    public class secSettingValuesBR : EntityBR<secSettingValue, secSettingValuesBR>
    {
        public secSettingValuesBR() : base("secSettingValue")
        {
        }

        public secSettingValuesBR(bool preventSecurity) : base("secSettingValue")
        {
            // Executed after the base call, letting the supplied flag override the base default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
