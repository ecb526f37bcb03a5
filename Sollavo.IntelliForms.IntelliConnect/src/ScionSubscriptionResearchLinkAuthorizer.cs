/*
 * Extends the Scion research-link authorizer with calls that fetch a user's subscriptions, the
 * user's attributes, or both. Subscriptions come from the base authorizer and pass through
 * PubTranslator before being returned. Attributes come from a web-service call made with the
 * current login token, are parsed from XML, and any nonzero error code becomes a
 * ResearchLinkException. Instances are built through the base class's settings factory, which is
 * handed FromUri to construct them.
 */
using Sollavo.IntelliForms.IntelliConnect.Properties;
using System;
using System.Linq;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Scion;
using Proview.Scion;

namespace Sollavo.IntelliForms.IntelliConnect
{
    /// <summary>
    /// Exposes publicly the subscription and attribute queries, including the subscription call
    /// that the Scion authorizer keeps protected.
    /// </summary>
    public interface ISubscriptionResearchLinkAuthorizer : IResearchLinkAuthorizer
    {
        Task<int[]> GetSubscriptionsAsync();

        Task<UserAttributes> GetUserAttributesAsync();

        Task<UserAttributesAndSubscriptions> GetUserAttributesAndSubscriptionsAsync();
    }

    public class ScionSubscriptionResearchLinkAuthorizer : ScionResearchLinkAuthorizer, ISubscriptionResearchLinkAuthorizer
    {
        public static ISubscriptionResearchLinkAuthorizer FromSettings(IResearchLinkSettingsProvider settingsProvider)
        {
            // FromUri is handed to the base factory as the constructor callback, and the cast
            // relies on it to produce this type.
            return (ISubscriptionResearchLinkAuthorizer)ScionResearchLinkAuthorizer.FromSettingsCore(settingsProvider, FromUri);
        }

        public static ISubscriptionResearchLinkAuthorizer FromUri(Uri scionServiceUrl, string applicationId, IResearchLinkSettingsProvider settingsProvider)
        {
            return new ScionSubscriptionResearchLinkAuthorizer(CreateService(scionServiceUrl), applicationId, settingsProvider);
        }

        public ScionSubscriptionResearchLinkAuthorizer(ScionSoap service, string applicationId, IResearchLinkSettingsProvider settingsProvider)
            : base(service, applicationId, settingsProvider)
        {
        }

        protected override async Task<int[]> GetSubscriptionsAsync()
        {
            var subscriptions = (await base.GetSubscriptionsAsync()).AsEnumerable();
            subscriptions = PubTranslator.TranslateSomePubs(subscriptions);
            return subscriptions.ToArray();
        }

        /// <summary>
        /// This explicit implementation makes the protected override callable through the
        /// interface.
        /// </summary>
        Task<int[]> ISubscriptionResearchLinkAuthorizer.GetSubscriptionsAsync()
        {
            return GetSubscriptionsAsync();
        }

        public async Task<UserAttributes> GetUserAttributesAsync()
        {
            // The token's WBID and session id identify the signed-in session to the attribute
            // call.
            var token = await GetLoginTokenAsync();
            var result = await base.Service.GetUserAttributesAsync(new GetUserAttributesRequest(new GetUserAttributesRequestBody(token.WBID, token.SessionID)));
            var userAttributes = UserAttributes.FromXml(result.Body.GetUserAttributesResult);
            // Only 0 returns. Code 4 (expired login) maps to an invalid WBID, 12 (invalid user) to a
            // credentials error, and every other code (invalid account) to an internal error, as
            // the sign-in and subscription answers of the same service do.
            switch (userAttributes.ErrorCode)
            {
                case 0:
                    return userAttributes;
                case 4:
                    throw new ResearchLinkException(ResearchStatus.InvalidWbid);
                case 12:
                    throw new ResearchLinkException(ResearchStatus.CredentialsError);
                default:
                    throw new ResearchLinkException(ResearchStatus.InternalError);
            }
        }

        public async Task<UserAttributesAndSubscriptions> GetUserAttributesAndSubscriptionsAsync()
        {
            // Attributes are fetched first, so an error from them stops the call before
            // subscriptions are requested.
            var userAttributes = await GetUserAttributesAsync();
            var subscriptions = await GetSubscriptionsAsync();
            return await Task.FromResult(new UserAttributesAndSubscriptions(subscriptions, userAttributes));
        }
    }
}
