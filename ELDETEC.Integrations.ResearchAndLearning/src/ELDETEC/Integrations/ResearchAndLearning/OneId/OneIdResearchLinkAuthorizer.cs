/*
 * Turns a target URL into a single-sign-on link that carries an OAuth access token. FromSettings
 * validates the application settings and builds a password-grant client, then hands it to a
 * factory that creates the authorizer. DecorateUrlAsync wraps the target in an adapter-to-adapter
 * URL on the identity server and gets the token through GetAccessTokenAsync. That method reuses
 * token state cached by the settings provider under "ROPCState", refreshing and re-storing it when
 * due. Otherwise it exchanges the stored user credentials for a new token. Identity-server
 * failures surface as ResearchLinkException with a status.
 */
namespace ELDETEC.Integrations.ResearchAndLearning.OneId
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using DotNetOpenAuth.Messaging;
    using Newtonsoft.Json;
    using ELDETEC.Integrations.ResearchAndLearning;
    using ELDETEC.Integrations.ResearchAndLearning.Properties;

    public class OneIdResearchLinkAuthorizer : IResearchLinkAuthorizer
    {
        private readonly Uri baseUrl;

        private readonly string idpAdapterId;

        private readonly IResourceOwnerPasswordCredentialsClient ropcClient;

        private readonly IResearchLinkSettingsProvider settingsProvider;

        public static IResearchLinkAuthorizer FromSettings(
            IResearchLinkSettingsProvider settingsProvider)
        {
            return FromSettingsCore(settingsProvider, FromUri);
        }

        /// <summary>
        /// FromSettings passes FromUri as the factory, and other callers can supply their own.
        /// </summary>
        protected static IResearchLinkAuthorizer FromSettingsCore(
            IResearchLinkSettingsProvider settingsProvider,
            Func<
                    IResourceOwnerPasswordCredentialsClient,
                    IResearchLinkSettingsProvider,
                    Uri,
                    string,
                    IResearchLinkAuthorizer
                > factory)
        {
            var settings = Settings.Default;


            // A blank or whitespace-only secret becomes null.
            var clientSecret = string.IsNullOrWhiteSpace(settings.OneIdClientSecret) ? null : settings.OneIdClientSecret;

            // Only the validator id is set, so validator support follows whether the id is
            // non-empty and IP support stays off. As a result, the IsIpAddressAllowed flag that is
            // passed later never reaches the token endpoint.
            var configuration = new ResourceOwnerPasswordCredentialsConfiguration(false, false) { ValidatorId = settings.ValidatorId };

            // Checks run in argument order: the base URL first, then the client id, and the
            // adapter id only when the factory call is built.
            var ropcClient =
                DotNetOpenAuthResourceOwnerPasswordCredentialsClient.CreateClient(
                    EnsureAbsolute(
                        settings.OneIdBaseUrl,
                        "OneIdBaseUrl"),
                    EnsureNotNullOrEmpty(
                        settings.OneIdClientId,
                        "OneIdClientId"),
                        clientSecret,
                        
                    configuration
                );

            return
                factory(
                    ropcClient,

                    settingsProvider,
                    settings.OneIdBaseUrl,
                    EnsureNotNullOrEmpty(
                        settings.OneIdAdapterId,
                        "OneIdAdapterId")

                );


            // These local helpers are called from the statements above. Each throws
            // InvalidOperationException naming the setting, or returns the value unchanged.
            string EnsureNotNullOrEmpty(string settingsValue, string settingsName)
            {
                if (string.IsNullOrEmpty(settingsValue))
                {
                    throw new InvalidOperationException(
                        string.Format("{0} is null or empty", settingsName)
                    );
                }
                return settingsValue;
            }

            Uri EnsureAbsolute(Uri url, string settingsName)
            {
                if (url == null)
                {
                    throw new InvalidOperationException(
                        string.Format("{0} is null", settingsName)
                    );
                }

                if (!url.IsAbsoluteUri)
                {
                    throw new InvalidOperationException(
                        string.Format("{0} must be an absolute uri", settingsName)
                    );
                }

                return url;
            }

        }




        public static IResearchLinkAuthorizer FromUri(
            IResourceOwnerPasswordCredentialsClient oauth2Client,
            IResearchLinkSettingsProvider settingsProvider,

            Uri baseUrl,
            string idpAdapterId)
        {
            return new
                   OneIdResearchLinkAuthorizer(
                       oauth2Client,
                       settingsProvider,
                       baseUrl,
                       idpAdapterId);
        }



        public OneIdResearchLinkAuthorizer(IResourceOwnerPasswordCredentialsClient oauth2Client, IResearchLinkSettingsProvider settingsProvider, Uri baseUrl,  string idpAdapterId)
        {
            this.settingsProvider = settingsProvider;
            this.ropcClient = oauth2Client;
            this.idpAdapterId = idpAdapterId;
            this.baseUrl = baseUrl;
        }


        public async Task<Uri> DecorateUrlAsync(Uri url)
        {
            var researchLinkUrl = new Uri(baseUrl, "pf/adapter2adapter.ping");

            var urlQueryParameters =
                researchLinkUrl.ParseQueryString();

            urlQueryParameters["IdpAdapterId"] = idpAdapterId;

            var accessToken =
                await GetAccessTokenAsync();

            urlQueryParameters["access_token"] = accessToken;

            urlQueryParameters["SpSessionAuthnAdapterId"] = "SubjectTargetResourceSpAdapter";
            urlQueryParameters["TargetResource"] = url.ToString();

            var urlBuilder =
                new UriBuilder(researchLinkUrl)
                {
                    Query = urlQueryParameters.ToString()
                };

            return urlBuilder.Uri;
        }


        /// <summary>
        /// Gets and (if applicable) caches the access token
        /// </summary>
        /// <returns></returns>
        protected async Task<string> GetAccessTokenAsync()
        {
          
            try
            {
                // Cached state takes priority over the configured credentials, so changed
                // credentials go unused while a cached entry exists.
                var state =
                    await settingsProvider
                        .GetExtraDataAsync<ResourceOwnerPasswordCredentialsState>("ROPCState");

                if (state != null)
                {

                    // The state is saved only when a refresh happened. The current token is
                    // returned either way, including when the refresh was not yet due or failed.
                    if (await ropcClient.TryRefreshAccessTokenAsync(state))
                    {
                        await settingsProvider
                            .SetExtraDataAsync("ROPCState", state);
                    }
                    return state.AccessToken;
                }

                var settings = await settingsProvider.GetSettingsAsync();

                // Invalid settings fail with NotConfigured before any network call.
                if (!settings.IsValid())
                {
                    throw new ResearchLinkException(ResearchStatus.NotConfigured);
                }


                state =
                    await ropcClient.ExchangeUserCredentialForTokenAsync(
                        settings.UserName,
                        settings.Password,
                        new string[] { "openid", "profile", "email" },
                        settings.IsIpAddressAllowed);

                await settingsProvider.SetExtraDataAsync("ROPCState", state);

                return state.AccessToken;
            }

            catch (ProtocolException ex)
            {
                // Only an HTTP error response wrapped in a WebException is inspected; every other
                // protocol failure ends as Unknown below.
                if (ex.InnerException != null)
                {
                    var webException = ex.InnerException as WebException;
                    var response = webException?.Response as HttpWebResponse;
                    if (webException != null && response != null)
                    {
                        // A CredentialsError that passes the Message filter is rethrown with the
                        // original attached. Anything else thrown here, such as a JSON or encoding
                        // failure, becomes Unknown wrapping the protocol error.
                        try
                        {
                            // The body is read only when the stream is a MemoryStream, and it is
                            // decoded with the charset the response declares.
                            using (var stream = response.GetResponseStream() as MemoryStream)
                            {
                                if (stream != null)
                                {
                                    var encode = Encoding.GetEncoding(response.CharacterSet);
                                    var buffer = stream.ToArray();
                                    var responseString = encode.GetString(buffer);

                                    // Only a JSON body whose error_description contains this exact
                                    // phrase counts as CredentialsError; other bodies fall through
                                    // to Unknown.
                                    if (response.ContentType.Contains("json".ToLower()) &&
                                        JsonConvert.DeserializeObject<ErrorMessage>(responseString)
                                                   .Error_description.Contains(
                                                       "fail to process username & password combination"))
                                    {
                                        throw new ResearchLinkException(ResearchStatus.CredentialsError);
                                    }
                                }
                            }
                        }
                        catch (ResearchLinkException e) when (e.Message == "CredentialsError")
                        {
                            throw new ResearchLinkException(ResearchStatus.CredentialsError, e);
                        }
                         catch
                        {
                            throw new ResearchLinkException(ResearchStatus.Unknown, ex);
                        }
                    }

                }
                throw new ResearchLinkException(ResearchStatus.Unknown, ex);
            }
        }

        /// <summary>
        /// Every publication id is accepted without a check, including an empty list.
        /// </summary>
        public Task<bool> PreAuthorizeAccessToPubIdAsync(params int[] pubIds)
        {
            return Task.FromResult(true);
        }
    }



}
