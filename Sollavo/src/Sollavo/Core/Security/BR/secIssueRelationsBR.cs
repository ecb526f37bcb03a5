/*
 * Binds EntityBR to secIssueRelation by passing the entity name to the base constructor, and adds
 * nothing beyond the constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secIssueRelation: the uniform members of EntityBR.</summary>
    public class secIssueRelationsBR : EntityBR<secIssueRelation, secIssueRelationsBR>
    {
        public secIssueRelationsBR() : base("secIssueRelation")
        {
        }

        /// <summary>
        /// Sets the base's PreventSecurity from the caller's flag; the parameterless constructor
        /// leaves it untouched.
        /// </summary>
        public secIssueRelationsBR(bool preventSecurity) : base("secIssueRelation")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
