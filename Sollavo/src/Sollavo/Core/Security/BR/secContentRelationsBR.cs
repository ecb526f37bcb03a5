/*
 * Binds EntityBR to secContentRelation through the name passed to its base constructor, and
 * defines no other members.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContentRelation: the uniform members of EntityBR.</summary>
    public class secContentRelationsBR : EntityBR<secContentRelation, secContentRelationsBR>
    {
        public secContentRelationsBR() : base("secContentRelation")
        {
        }

        /// <summary>
        /// Sets the base's PreventSecurity from the caller; the other constructor leaves it at the
        /// base's default.
        /// </summary>
        public secContentRelationsBR(bool preventSecurity) : base("secContentRelation")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
