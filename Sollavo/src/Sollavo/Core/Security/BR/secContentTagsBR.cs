namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContentTag: the uniform members of EntityBR.</summary>
    public class secContentTagsBR : EntityBR<secContentTag, secContentTagsBR>
    {
        public secContentTagsBR() : base("secContentTag")
        {
        }

        public secContentTagsBR(bool preventSecurity) : base("secContentTag")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
