namespace ELDETEC.Integrations.ResearchAndLearning.OneId
{
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines methods that interact with OneId using an unencapsulated username/password.
    /// </summary>
    public interface IResourceOwnerPasswordCredentialsClient
    {
        /// <summary>
        /// Attempts to refresh the access token.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>A success/failure indication.</returns>
        Task<bool> TryRefreshAccessTokenAsync(ResourceOwnerPasswordCredentialsState state);

        /// <summary>
        /// Exchanges the user credential for an authorization token.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="scopes">The scopes.</param>
        /// <param name="isIp">IF set to <c>true</c> the username belongs to the site as opposed to an individual user.
        /// If set to <c>false</c> the username belongs to a single user.</param>
        /// <returns>A state instance.</returns>
        Task<ResourceOwnerPasswordCredentialsState> ExchangeUserCredentialForTokenAsync(
            string username,
            string password,
            IEnumerable<string> scopes,
            bool isIp = false);
    }
}
