// A stand-in for DotNetOpenAuth's OAuth2 ClientBase (library DotNetOpenAuth, which no registry here serves).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DotNetOpenAuth.Messaging;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>
    /// Gets tokens from the authorization server's token endpoint: a form POST answered by a JSON
    /// message. With a secret the client signs in by HTTP Basic, without one it names itself by
    /// client_id. Any refusal, unreadable answer or transport failure is a ProtocolException.
    /// </summary>
    public class ClientBase
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly string clientSecret;

        protected ClientBase(AuthorizationServerDescription authorizationServer, string clientIdentifier = null, string clientSecret = null)
        {
            this.AuthorizationServer = authorizationServer ?? throw new ArgumentNullException(nameof(authorizationServer));
            this.ClientIdentifier = clientIdentifier;
            this.clientSecret = clientSecret;
        }

        public AuthorizationServerDescription AuthorizationServer { get; private set; }

        public string ClientIdentifier { get; set; }

        /// <summary>
        /// The resource owner password credentials grant.
        /// </summary>
        public AuthorizationState ExchangeUserCredentialForToken(string userName, string password, IEnumerable<string> scopes = null)
        {
            var authorization = new AuthorizationState(scopes);
            var parameters = new Dictionary<string, string>
            {
                ["grant_type"] = "password",
                ["username"] = userName,
                ["password"] = password,
            };
            if (authorization.Scope.Count > 0)
            {
                parameters["scope"] = string.Join(" ", authorization.Scope);
            }

            this.RequestToken(parameters, authorization);
            return authorization;
        }

        /// <summary>
        /// Replaces the access token by one got with the refresh token; true once done.
        /// </summary>
        public bool RefreshAuthorization(AuthorizationState authorization)
        {
            if (authorization == null)
            {
                throw new ArgumentNullException(nameof(authorization));
            }

            if (string.IsNullOrEmpty(authorization.RefreshToken))
            {
                throw new ArgumentException("RefreshToken must not be null or empty.", nameof(authorization));
            }

            var parameters = new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = authorization.RefreshToken,
            };
            if (authorization.Scope.Count > 0)
            {
                parameters["scope"] = string.Join(" ", authorization.Scope);
            }

            this.RequestToken(parameters, authorization);
            return true;
        }

        private void RequestToken(Dictionary<string, string> parameters, AuthorizationState authorization)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, this.AuthorizationServer.TokenEndpoint);
            if (this.clientSecret != null)
            {
                var credential = Encoding.UTF8.GetBytes(this.ClientIdentifier + ":" + this.clientSecret);
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(credential));
            }
            else if (this.ClientIdentifier != null)
            {
                parameters["client_id"] = this.ClientIdentifier;
            }

            request.Content = new FormUrlEncodedContent(parameters);

            string body;
            bool success;
            try
            {
                using (var response = Http.Send(request))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    body = reader.ReadToEnd();
                    success = response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is IOException)
            {
                throw new ProtocolException("Error occurred while sending a direct message or getting the response.", ex);
            }

            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(body);
            }
            catch (JsonException ex)
            {
                throw new ProtocolException("The token endpoint did not answer with a JSON message.", ex);
            }

            using (document)
            {
                var message = document.RootElement;
                if (!success || message.ValueKind != JsonValueKind.Object || !message.TryGetProperty("access_token", out var accessToken))
                {
                    throw new ProtocolException(("The token endpoint refused the request: " + GetString(message, "error") + " " + GetString(message, "error_description")).Trim());
                }

                var issued = DateTime.UtcNow;
                authorization.AccessToken = accessToken.GetString();
                authorization.RefreshToken = GetString(message, "refresh_token") ?? authorization.RefreshToken;
                authorization.AccessTokenIssueDateUtc = issued;
                authorization.AccessTokenExpirationUtc = null;
                if (message.TryGetProperty("expires_in", out var expiresIn))
                {
                    double seconds;
                    if (expiresIn.ValueKind == JsonValueKind.Number ? expiresIn.TryGetDouble(out seconds) : expiresIn.ValueKind == JsonValueKind.String && double.TryParse(expiresIn.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        authorization.AccessTokenExpirationUtc = issued.AddSeconds(seconds);
                    }
                }

                var scope = GetString(message, "scope");
                if (scope != null)
                {
                    authorization.Scope.Clear();
                    authorization.Scope.UnionWith(scope.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
        }

        private static string GetString(JsonElement message, string name)
        {
            return message.ValueKind == JsonValueKind.Object && message.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String
                ? value.GetString()
                : null;
        }
    }
}
