namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContentType: the uniform members of EntityBR.</summary>
    public class secContentTypesBR : EntityBR<secContentType, secContentTypesBR>
    {
        public secContentTypesBR() : base("secContentType")
        {
        }

        public secContentTypesBR(bool preventSecurity) : base("secContentType")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
