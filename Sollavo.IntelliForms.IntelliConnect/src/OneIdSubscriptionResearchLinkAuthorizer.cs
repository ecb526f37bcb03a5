/*
 * Extends the OneId research link authorizer to fetch the user's info from the identity provider's
 * userinfo endpoint, using the current access token. It reads the account number and turns the
 * trailing digits of each claim into a publication code, then translates those codes through
 * PubTranslator. GetSubscriptionsAsync and GetUserAttributesAsync each make a full request and
 * return one half of the combined result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.OneId;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class OneIdSubscriptionResearchLinkAuthorizer : OneIdResearchLinkAuthorizer, ISubscriptionResearchLinkAuthorizer
    {
        private readonly System.Uri _baseUrl;

        /// <summary>
        /// Hides the base FromSettings and hands FromUri to FromSettingsCore as the factory, so the
        /// object created is this subclass; the cast relies on that.
        /// </summary>
        public static new ISubscriptionResearchLinkAuthorizer FromSettings(IResearchLinkSettingsProvider settingsProvider)
            => (ISubscriptionResearchLinkAuthorizer)FromSettingsCore(settingsProvider, (client, provider, baseUrl, adapterId) => FromUri(client, provider, baseUrl, adapterId));

        public static ISubscriptionResearchLinkAuthorizer FromUri(IResourceOwnerPasswordCredentialsClient oauth2Client,
            IResearchLinkSettingsProvider settingsProvider, System.Uri baseUrl, string idpAdapterId)
        {
            return new OneIdSubscriptionResearchLinkAuthorizer(oauth2Client, settingsProvider, baseUrl, idpAdapterId);
        }

        public OneIdSubscriptionResearchLinkAuthorizer(IResourceOwnerPasswordCredentialsClient oauth2Client, IResearchLinkSettingsProvider settingsProvider, 
            System.Uri baseUrl, string idpAdapterId)
            : base(oauth2Client, settingsProvider, baseUrl, idpAdapterId)
        {
            // Only a DotNetOpenAuth client gets IP and validator-id support turned on; any other
            // client is left as configured.
            if (oauth2Client is DotNetOpenAuthResourceOwnerPasswordCredentialsClient client)
            {
                client.Configuration.HasIpSupport = true;
                client.Configuration.HasValidatorIdSupport = true;
            }
            _baseUrl = baseUrl;
        }

        public async Task<int[]> GetSubscriptionsAsync()
        {
            var result = await GetUserAttributesAndSubscriptionsAsync();
            return await Task.FromResult(result.Subscriptions);
        }

        public async Task<UserAttributes> GetUserAttributesAsync()
        {
            var result = await GetUserAttributesAndSubscriptionsAsync();
            return await Task.FromResult(result.UserAttributes);
        }

        /// <summary>
        /// Any failure while fetching or parsing is wrapped in ResearchLinkException with status
        /// Unknown.
        /// </summary>
        public async Task<UserAttributesAndSubscriptions> GetUserAttributesAndSubscriptionsAsync()
        {
            // The URL, including the access token, is built outside the try, so failures while
            // getting the token propagate unwrapped.
            var attributesUrl = await DecorateUserAttributesUrlAsync();
            try
            {
                var result = await HttpTools.HttpGetAsync(attributesUrl);
                var getJson = Newtonsoft.Json.JsonConvert.DeserializeObject<OneIdUserInfo>(result);

                // A missing account number becomes an empty string.
                var userAttributes = new UserAttributes()
                {
                    AccountNo = getJson.AccountNo ?? ""
                };

                var pubs = new List<int>();

                // A null claims list yields no codes. For example, the claim "pub8482" gives 8482,
                // which translation turns into 8477. Claims without trailing digits are skipped.
                foreach (var claim in getJson.Claims ?? Enumerable.Empty<string>())
                {
                    if (ParseTools.TryParseOffEnd(claim, out var pub))
                        pubs.Add(pub);
                }
                return await Task.FromResult(new UserAttributesAndSubscriptions(
                    pubs.TranslateSomePubs().ToArray(),
                    userAttributes
                ));
            }
            catch (System.Exception ex)
            {
                throw new ResearchLinkException(ResearchStatus.Unknown, ex);
            }
        }

        private async Task<System.Uri> DecorateUserAttributesUrlAsync()
        {
            // Standard relative resolution applies: if the base path has no trailing slash, its
            // last segment is replaced by "idp/userinfo.openid".
            var url = new System.Uri(_baseUrl, "idp/userinfo.openid");
            var query = url.ParseQueryString();

            // Sets or overwrites access_token in the existing query before the query is rebuilt
            // into the URI.
            query["access_token"] = await GetAccessTokenAsync();

            var builder = new UriBuilder(url) { Query = query.ToString() };

            return builder.Uri;
        }
    }
}
