namespace ELDETEC.Integrations.ResearchAndLearning
{
    public static class ResearchAndLearningSettingsExtensions
    {
        /// <summary>
        /// Settings can sign in with a user name and a password, or, where IP sign-in is allowed,
        /// with an IP address.
        /// </summary>
        public static bool IsValid(this IResearchAndLearningSettings settings)
        {
            if (settings == null)
            {
                return false;
            }

            if (settings.IsIpAddressAllowed && !string.IsNullOrEmpty(settings.IpAddress))
            {
                return true;
            }

            return !string.IsNullOrEmpty(settings.UserName) && !string.IsNullOrEmpty(settings.Password);
        }
    }
}
