namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContent: the uniform members of EntityBR.</summary>
    public class secContentsBR : EntityBR<secContent, secContentsBR>
    {
        public secContentsBR() : base("secContent")
        {
        }

        public secContentsBR(bool preventSecurity) : base("secContent")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
