/*
 * Decides whether a user holds a permission key by finding the user's record by a case-insensitive
 * name match, then passing it to Permissions with the current context's module and company.
 */
using System;
using System.Linq;

namespace SOLLAVO.Core.Security
{
    public class Authorization
    {
        public static bool IsAllowed(string permissionKey)
        {
            return IsAllowed(SOLLAVO.Core.My.Context.CurrentContext.User.UserName.ToLower(),permissionKey);
        }

        internal static bool IsAllowed(string username, string permissionKey)
        {
            var user = new SOLLAVO.Core.Security.BR.secUsersBR(true).GetBy(p => p.UserName.ToLower() == username.ToLower()).FirstOrDefault();
            var context = SOLLAVO.Core.My.Context.CurrentContext;
            // An unknown user name yields false without consulting Permissions; the module key is
            // null when the context has no module.
            return user != null && new Permissions().IsAllowed(user, context.Module?.ModuleKey, null, permissionKey, new SOLLAVO.Core.My.ContextRequest() { CurrentContext = context, User = user, Company = context.Company });
        }

        /// <summary>
        /// This overload ignores its arguments and returns false for every call.
        /// </summary>
        internal static bool IsAllowed(SOLLAVO.Core.Security.BusinessObjects.secUser userInfo, string ModuleKey, string permissionKey, string subPermissionKey)
        {
            return false;
        }
    }
}
