using System;
using System.Collections.Generic;
using System.Net.Http;
using System.ServiceModel;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect.Settings;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public partial class IntelliConnectAuthenticationProvider
    {
        /// <summary>
        /// Signs in with the research service and loads the subscribed products. Access is given
        /// only when the service accepts the sign-in and answers with the subscriptions; a refusal
        /// or a service that cannot be reached leaves the user unauthenticated with no products.
        /// A failure is raised as AuthenticationFailed, with the refusal's status or
        /// InternetError when the service could not be reached, only when notifyFailure is set
        /// (sign-in after a preference change); at start-up the caller reads IsAuthenticated and
        /// tells the user itself.
        /// </summary>
        private async Task<bool> DoAuthenticateAsync(IntelliconnectLoginSettings loginSettings, bool notifyFailure)
        {
            ResearchStatus status;
            try
            {
                Products = await LoadProducts();
                IsAuthenticated = true;
                FireAuthorizationInfoChanged();
                return true;
            }
            catch (ResearchLinkException ex)
            {
                status = ex.ResearchStatus;
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException || ex is HttpRequestException)
            {
                _preferences.SetValue(IntelliConnectMetadataKeys.ClientId, "");
                status = ResearchStatus.InternetError;
            }

            IsAuthenticated = false;
            Products = new List<int>();
            FireAuthorizationInfoChanged();

            if (notifyFailure)
            {
                FireAuthenticationFailed(new AuthenticationEventArgs { Status = status });
            }

            return false;
        }
    }
}
