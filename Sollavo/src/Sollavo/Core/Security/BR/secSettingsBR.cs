namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSetting: the uniform members of EntityBR.</summary>
    public class secSettingsBR : EntityBR<secSetting, secSettingsBR>
    {
        public secSettingsBR() : base("secSetting")
        {
        }

        public secSettingsBR(bool preventSecurity) : base("secSetting")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
