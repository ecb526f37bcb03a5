namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secIssueVote: the uniform members of EntityBR.</summary>
    public class secIssueVotesBR : EntityBR<secIssueVote, secIssueVotesBR>
    {
        public secIssueVotesBR() : base("secIssueVote")
        {
        }

        public secIssueVotesBR(bool preventSecurity) : base("secIssueVote")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
