namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTag: the uniform members of EntityBR.</summary>
    public class secTagsBR : EntityBR<secTag, secTagsBR>
    {
        public secTagsBR() : base("secTag")
        {
        }

        public secTagsBR(bool preventSecurity) : base("secTag")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
