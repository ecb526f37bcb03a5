// A stand-in for DotNetOpenAuth's OAuth2 ClientBase (library DotNetOpenAuth, which no registry here serves).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using DotNetOpenAuth.Messaging;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>
    /// Gets tokens from the authorization server's token endpoint: a form POST answered by a JSON
    /// message, sent as the library sends it, by HttpWebRequest through the default web proxy.
    /// With a secret the client signs in by HTTP Basic, without one it names itself by client_id.
    /// Any refusal, unreadable answer or transport failure is a ProtocolException; an error status
    /// or a transport failure carries the WebException, whose response holds the server's answer.
    /// </summary>
    public class ClientBase
    {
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
            // This stub always returns true. The library's RefreshAuthorization also takes an
            // optional skipIfUsefulLifeExceeds; when enough lifetime is left, it skips the refresh
            // and returns false.
            return true;
        }

        private void RequestToken(Dictionary<string, string> parameters, AuthorizationState authorization)
        {
            var request = (HttpWebRequest)WebRequest.Create(this.AuthorizationServer.TokenEndpoint);
            request.Method = "POST";
            // The answer is read whole, so a refusal's response stream is a MemoryStream.
            request.AllowReadStreamBuffering = true;
            if (this.clientSecret != null)
            {
                var credential = Encoding.UTF8.GetBytes(this.ClientIdentifier + ":" + this.clientSecret);
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(credential);
            }
            else if (this.ClientIdentifier != null)
            {
                parameters["client_id"] = this.ClientIdentifier;
            }

            request.ContentType = "application/x-www-form-urlencoded";
            var form = new FormUrlEncodedContent(parameters).ReadAsByteArrayAsync().Result;

            string body;
            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(form, 0, form.Length);
                }

                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse refusal)
            {
                throw new ProtocolException("The token endpoint refused the request: " + (int)refusal.StatusCode + " " + refusal.StatusDescription, ex);
            }
            catch (WebException ex)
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
                if (message.ValueKind != JsonValueKind.Object || !message.TryGetProperty("access_token", out var accessToken))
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
