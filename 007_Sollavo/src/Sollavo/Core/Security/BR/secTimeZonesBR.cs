namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTimeZone: the uniform members of EntityBR.</summary>
    public class secTimeZonesBR : EntityBR<secTimeZone, secTimeZonesBR>
    {
        public secTimeZonesBR() : base("secTimeZone")
        {
        }

        public secTimeZonesBR(bool preventSecurity) : base("secTimeZone")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
