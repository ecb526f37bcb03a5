namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secIssue: the uniform members of EntityBR.</summary>
    public class secIssuesBR : EntityBR<secIssue, secIssuesBR>
    {
        public secIssuesBR() : base("secIssue")
        {
        }

        public secIssuesBR(bool preventSecurity) : base("secIssue")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
