// A stand-in for DotNetOpenAuth's OAuth2 AuthorizationState (library DotNetOpenAuth, which no registry here serves).
using System;
using System.Collections.Generic;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>
    /// The tokens a client holds and when its access token was issued and expires.
    /// </summary>
    public class AuthorizationState
    {
        public AuthorizationState(IEnumerable<string> scopes = null)
        {
            this.Scope = new HashSet<string>(StringComparer.Ordinal);
            if (scopes != null)
            {
                this.Scope.UnionWith(scopes);
            }
        }

        public HashSet<string> Scope { get; private set; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime? AccessTokenIssueDateUtc { get; set; }

        public DateTime? AccessTokenExpirationUtc { get; set; }
    }
}
