/*
 * Binds EntityBR to secFilterQuery by naming the entity in the base constructor call; nothing else
 * is defined.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secFilterQuery: the uniform members of EntityBR.</summary>
    public class secFilterQueriesBR : EntityBR<secFilterQuery, secFilterQueriesBR>
    {
        public secFilterQueriesBR() : base("secFilterQuery")
        {
        }

        /// <summary>
        /// Copies the caller's flag into the inherited PreventSecurity.
        /// </summary>
        public secFilterQueriesBR(bool preventSecurity) : base("secFilterQuery")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
