namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secFile: the uniform members of EntityBR.</summary>
    public class secFilesBR : EntityBR<secFile, secFilesBR>
    {
        public secFilesBR() : base("secFile")
        {
        }

        public secFilesBR(bool preventSecurity) : base("secFile")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
