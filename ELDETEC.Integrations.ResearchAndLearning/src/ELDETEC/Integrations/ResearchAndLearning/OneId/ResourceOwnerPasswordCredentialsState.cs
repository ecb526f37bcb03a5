/*
 * Carries an access token, its refresh token and their UTC issue and expiry times between the
 * client that fills and refreshes them and the authorizer that caches them.
 */
namespace ELDETEC.Integrations.ResearchAndLearning.OneId
{
    using System;
    using System.Collections.Generic;

    public class ResourceOwnerPasswordCredentialsState
    {
        public string RefreshToken { get; set; }

        public string AccessToken { get; set; }
        public DateTime? AccessTokenIssueDateUtc { get; set; }
        public DateTime? AccessTokenExpirationUtc { get; set; }

        public HashSet<string> Scope { get; }

        public ResourceOwnerPasswordCredentialsState() { }
    }
}
