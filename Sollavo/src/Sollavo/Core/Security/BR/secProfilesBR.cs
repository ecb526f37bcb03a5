namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secProfile: the uniform members of EntityBR.</summary>
    public class secProfilesBR : EntityBR<secProfile, secProfilesBR>
    {
        public secProfilesBR() : base("secProfile")
        {
        }

        public secProfilesBR(bool preventSecurity) : base("secProfile")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
