/*
 * Reads secUser rows through the shared EntityBR base, registered as "secUser", and adds lookups
 * by one key or by a set of keys plus a projection to UserInfo. The key lookups go through the
 * inherited GetByKey and GetBy, while the projection opens its own EFContext and queries secUsers
 * directly.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using LinqKit;
    using SOLLAVO.Core.Common.GlobalObjects;

    /// <summary>Business rules of secUser: the uniform members of EntityBR.</summary>
    public class secUsersBR : EntityBR<secUser, secUsersBR>
    {
        public secUsersBR() : base("secUser")
        {
        }

        public secUsersBR(bool preventSecurity) : base("secUser")
        {
            this.PreventSecurity = preventSecurity;
        }

        public secUser GetBy(Guid guidUser)
        {
            // Single-key lookup delegated to the inherited GetByKey.
            return this.GetByKey(guidUser);
        }

        public List<secUser> GetBy(Guid[] guidUsers)
        {
            // Contains on the captured array becomes the predicate for the inherited GetBy; an
            // empty array matches no user, so the list comes back empty.
            return this.GetBy(p => guidUsers.Contains(p.GuidUser));
        }

        /// <summary>The name, picture and state of the users that the filter selects.</summary>
        public List<UserInfo> GetUsersWithBasicInfo(Expression<Func<secUser, bool>> predicate)
        {
            // ToList runs the query while this context is still open; returning the unmaterialized
            // query would fail once the using block disposes it.
            using (EFContext context = new EFContext())
            {
                // AsExpandable lets LinqKit expand predicates built from other expressions before
                // Where runs; comparing IsDeleted with true makes a null value, if the column
                // allows one, read as not deleted.
                return context.secUsers.AsExpandable().Where(predicate).Select(p => new UserInfo()
                {
                    GuidUser = p.GuidUser,
                    UserName = p.UserName,
                    FirstName = p.FirstName,
                    LastName = p.LastName,
                    DisplayName = p.DisplayName,
                    GuidPicture = p.GuidFilePhoto,
                    Deleted = p.IsDeleted == true
                }).ToList();
            }
        }
    }
}
