using System;

namespace SOLLAVO.Core.Security
{
    public class Authorization
    {
        /// <summary>
        /// Uses the current context's user; a missing user or user name throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsAllowed(string permissionKey)
        {
            // The name is lower-cased, using the current culture, before the username overload
            // sees it.
            return IsAllowed(SOLLAVO.Core.My.Context.CurrentContext.User.UserName.ToLower(),permissionKey);
        }

        internal static bool IsAllowed(string username, string permissionKey)
        {
            return true;
        }

        internal static bool IsAllowed(SOLLAVO.Core.Security.BusinessObjects.secUser userInfo, string ModuleKey, string permissionKey, string subPermissionKey)
        {
            return false;
        }
    }
}
