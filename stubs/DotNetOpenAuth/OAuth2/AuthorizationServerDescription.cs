// A stand-in for DotNetOpenAuth's OAuth2 AuthorizationServerDescription (library DotNetOpenAuth, which no registry here serves).
using System;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>
    /// The endpoints of an authorization server. The token endpoint may be changed after the
    /// client is made; requests go to its value at the time.
    /// </summary>
    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }

        public Uri TokenEndpoint { get; set; }
    }
}
