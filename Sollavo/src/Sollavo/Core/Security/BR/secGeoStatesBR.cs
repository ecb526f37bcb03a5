namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secGeoState: the uniform members of EntityBR.</summary>
    public class secGeoStatesBR : EntityBR<secGeoState, secGeoStatesBR>
    {
        public secGeoStatesBR() : base("secGeoState")
        {
        }

        public secGeoStatesBR(bool preventSecurity) : base("secGeoState")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
