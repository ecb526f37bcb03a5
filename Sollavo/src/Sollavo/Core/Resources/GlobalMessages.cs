namespace SOLLAVO.Core.Resources
{
    /// <summary>The global texts that the security module looks up (its .resx was not shipped);
    /// the plain English text of each name.</summary>
    public static class GlobalMessages
    {
        public static string UNDEFINED { get { return "Undefined"; } }
        public static string ACCEPTED { get { return "Accepted"; } }
        public static string REJECTED { get { return "Rejected"; } }
        public static string ADMINISTRATION { get { return "Administration"; } }
        public static string CONFIGURATION_AND_PREFERENCES { get { return "Configuration and preferences"; } }
        public static string PERMISSIONS { get { return "Permissions"; } }
        public static string USERS_AND_ROLES { get { return "Users and roles"; } }
        public static string EMAIL_SUBJECT_INVITATION_USER_COMPANY { get { return "You have been invited to {0}"; } }
    }
}
