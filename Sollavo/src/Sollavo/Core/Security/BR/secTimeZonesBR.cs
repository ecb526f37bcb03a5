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

        /// <summary>The answer of the TimeZoneDB service (get-time-zone, JSON).</summary>
        public class TimeZoneAPIResult
        {
            public string status { get; set; }
            public int dst { get; set; }
            public long dstStart { get; set; }
            public long dstEnd { get; set; }
            public int gmtOffset { get; set; }
        }
    }
}
