namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secGeoCity: the uniform members of EntityBR.</summary>
    public class secGeoCitiesBR : EntityBR<secGeoCity, secGeoCitiesBR>
    {
        public secGeoCitiesBR() : base("secGeoCity")
        {
        }

        public secGeoCitiesBR(bool preventSecurity) : base("secGeoCity")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
