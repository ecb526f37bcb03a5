namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secUpdate: the uniform members of EntityBR.</summary>
    public class secUpdatesBR : EntityBR<secUpdate, secUpdatesBR>
    {
        public secUpdatesBR() : base("secUpdate")
        {
        }

        public secUpdatesBR(bool preventSecurity) : base("secUpdate")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
