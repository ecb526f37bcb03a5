/*
 * Obtains and refreshes OAuth2 tokens with the resource owner password credentials grant by
 * wrapping a DotNetOpenAuth client. CreateClient builds the inner client from a base URL, and the
 * constructor attaches a configuration. ExchangeUserCredentialForTokenAsync may first add query
 * parameters to the token endpoint, then posts the credentials. TryRefreshAccessTokenAsync
 * refreshes only once less than half of the token's lifetime remains. All work runs synchronously,
 * and results come back as already completed tasks.
 */
namespace ELDETEC.Integrations.ResearchAndLearning.OneId {
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    using DotNetOpenAuth.OAuth2;

    public class DotNetOpenAuthResourceOwnerPasswordCredentialsClient : IResourceOwnerPasswordCredentialsClient
    {
        readonly ResourceOwnerPasswordCredentialsConfiguration _configuration;

        readonly ClientBase inner;

        public static IResourceOwnerPasswordCredentialsClient CreateClient(Uri baseUrl, string clientIdentifier, string clientSecret, ResourceOwnerPasswordCredentialsConfiguration oneIdConfiguration = null)
        {
            var client =
                new UserAgentClient(
                    new Uri(baseUrl, ("as/authorization.oauth2")),
                    new Uri(baseUrl, ("as/token.oauth2")),
                    clientIdentifier,
                    clientSecret);
            return new DotNetOpenAuthResourceOwnerPasswordCredentialsClient(client, oneIdConfiguration);
        }



        public ResourceOwnerPasswordCredentialsConfiguration Configuration => _configuration;

        public DotNetOpenAuthResourceOwnerPasswordCredentialsClient(ClientBase inner, ResourceOwnerPasswordCredentialsConfiguration oneIdConfiguration = null)
        {
            // With no configuration both support flags are false, so the token endpoint is left
            // unchanged.
            _configuration = oneIdConfiguration ?? new ResourceOwnerPasswordCredentialsConfiguration(false, false);
            this.inner = inner;
        }
        public Task<ResourceOwnerPasswordCredentialsState> ExchangeUserCredentialForTokenAsync(
            string username,
            string password,
            IEnumerable<string> scopes,
            bool isIp = false)
        {
            // Append the additional parameters to the url
            if (Configuration.HasIpSupport || Configuration.HasValidatorIdSupport)
            {
                // The decorated URL is written back to the shared inner client and stays there for
                // later calls. Parameters are set by key, so repeating this replaces values rather
                // than duplicating them. DecorateUrlAsync returns a completed task, so Result does
                // not block.
                this.inner.AuthorizationServer.TokenEndpoint =
                    this.DecorateUrlAsync(this.inner.AuthorizationServer.TokenEndpoint, isIp).Result;
            }
            
            // A null or empty username or password is sent as a two-character string of double
            // quotes.
            var state = this.inner.ExchangeUserCredentialForToken(
                string.IsNullOrEmpty(username) ? "\"\"" : username, 
                string.IsNullOrEmpty(password) ? "\"\"" : password, 
                scopes);
            return
                Task.FromResult(new ResourceOwnerPasswordCredentialsState() {
                                                                                AccessToken = state.AccessToken,
                                                                                AccessTokenExpirationUtc = state.AccessTokenExpirationUtc,
                                                                                AccessTokenIssueDateUtc = state.AccessTokenIssueDateUtc, 
                                                                                RefreshToken = state.RefreshToken
                                                                });
        }


        public Task<bool> TryRefreshAccessTokenAsync(ResourceOwnerPasswordCredentialsState state)
        {
            // While more than half the lifetime remains, this reports false without any network
            // call.
            if (!AccessTokenLifetimeIsLessThanHalf(state))
            {
                return Task.FromResult(false);
            }

            var s =
                new AuthorizationState(state.Scope)
                    {
                        AccessToken = state.AccessToken,
                        AccessTokenExpirationUtc = state.AccessTokenExpirationUtc,
                        AccessTokenIssueDateUtc = state.AccessTokenIssueDateUtc,
                        RefreshToken = state.RefreshToken
                    };

            var refreshTokenResponse = this.inner.RefreshAuthorization(s);
            // On success the caller's state object is updated in place, so persisting it
            // afterwards stores the new tokens.
            if (refreshTokenResponse)
            {
                state.AccessToken = s.AccessToken;
                state.AccessTokenExpirationUtc = s.AccessTokenExpirationUtc;
                state.AccessTokenIssueDateUtc = s.AccessTokenIssueDateUtc;
                state.RefreshToken = s.RefreshToken;                
            }

            return
                Task.FromResult(refreshTokenResponse);
        }

        static bool AccessTokenLifetimeIsLessThanHalf(ResourceOwnerPasswordCredentialsState state)
        {
            // Without both timestamps the lifetime is unknown, so the token is treated as due for
            // refresh.
            if (!state.AccessTokenExpirationUtc.HasValue || !state.AccessTokenIssueDateUtc.HasValue)
            {
                return true;
            }

            var totalLifetime = state.AccessTokenExpirationUtc.Value - state.AccessTokenIssueDateUtc.Value;
            var halfLife = new TimeSpan(totalLifetime.Ticks / 2);

            // Example: a token issued at 10:00 that expires at 11:00 has a 30-minute half life. At
            // 10:40 only 20 minutes remain, so this is true; at 10:20 it is false. An expired
            // token has a negative remainder and gives true.
            return state.AccessTokenExpirationUtc.Value - DateTime.UtcNow < halfLife;
        }

        private Task<Uri> DecorateUrlAsync(Uri url, bool isIp)
        {
            // Append the additional parameters to the url
            var urlQueryParameters = url.ParseQueryString();

            // Each parameter is added only when its flag is set, and isIp is written in lower
            // case, for example "true".
            if (Configuration.HasValidatorIdSupport)
            {
                urlQueryParameters["validator_id"] = Configuration.ValidatorId;
            }

            if (Configuration.HasIpSupport)
            {
                urlQueryParameters["ipLoginAvailable"] = isIp.ToString().ToLower();
            }

            var urlBuilder =
                new UriBuilder(url)
                {
                    Query = urlQueryParameters.ToString()
                };

            return Task.FromResult(urlBuilder.Uri);
        }

    }
}
