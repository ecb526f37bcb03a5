// A stand-in for DotNetOpenAuth's OAuth2 UserAgentClient (library DotNetOpenAuth, which no registry here serves).
using System;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>
    /// An OAuth2 client of an installed application, made from the server's two endpoints.
    /// </summary>
    public class UserAgentClient : ClientBase
    {
        public UserAgentClient(Uri authorizationEndpoint, Uri tokenEndpoint, string clientIdentifier = null, string clientSecret = null)
            : base(new AuthorizationServerDescription { AuthorizationEndpoint = authorizationEndpoint, TokenEndpoint = tokenEndpoint }, clientIdentifier, clientSecret)
        {
        }
    }
}
