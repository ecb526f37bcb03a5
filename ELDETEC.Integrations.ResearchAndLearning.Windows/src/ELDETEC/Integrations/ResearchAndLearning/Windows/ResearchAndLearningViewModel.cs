/*
 * Turns research navigation requests into links from a builder and hands them to a presenter to
 * open, checking access with an authorizer first where needed. Link failures arrive as
 * ResearchLinkException. An InternetError status raises ConfigureMessage and any other status
 * raises AccountError; unless a handler sets Cancel, both then open the settings dialog. The TPP
 * path pre-authorizes the full publication ids and tries the TPP link, falling back to the lite
 * ids with a SmartCharts link. Whenever id pre-authorization is denied, the upgrade page is opened
 * instead.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using Sollavo.Core.Model;
using Sollavo.Core.Values;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class ResearchAndLearningViewModel
    {
        private readonly IResearchLinkBuilder _builder;
        private readonly IResearchLinkPresenter _presenter;
        private readonly IResearchLinkAuthorizer _authorizer;

        public IResearchAndLearningInteractionProvider InteractionProvider { get; }

        /// <summary>
        /// Base address of the upgrade page; its query gets a ClientID entry each time it is
        /// opened.
        /// </summary>
        public Uri UpgradeUrl { get; }

        public ResearchAndLearningViewModel(IResearchLinkBuilder builder,
            IResearchLinkPresenter presenter,
            IResearchLinkAuthorizer authorizer,
            IResearchAndLearningInteractionProvider interactionProvider,
            Uri upgradeUrl)
        {
            _builder = builder;
            _presenter = presenter;
            _authorizer = authorizer;

            InteractionProvider = interactionProvider;
            UpgradeUrl = upgradeUrl;
        }

        /// <summary>
        /// Raised on InternetError failures; a handler sets Cancel to stop the settings dialog from
        /// opening.
        /// </summary>
        public event EventHandler<CancelEventArgs> ConfigureMessage;

        /// <summary>
        /// Raised with the failing status on every other link failure; setting Cancel likewise
        /// stops the settings dialog.
        /// </summary>
        public event EventHandler<CancelEventArgs<ResearchStatus>> AccountError;

        /// <summary>
        /// The status travels in Item so handlers can react to the specific account problem.
        /// </summary>
        private void FireAccountError(ResearchStatus status)
        {
            var args = new CancelEventArgs<ResearchStatus> { Item = status };
            AccountError?.Invoke(this, args);
            if (!args.Cancel)
            {
                InteractionProvider.ShowSettingsDialog();
            }
        }

        private void RaiseConfigureMessage()
        {
            var args = new CancelEventArgs();
            ConfigureMessage?.Invoke(this, args);

            if (!args.Cancel)
            {
                InteractionProvider.ShowSettingsDialog();
            }
        }

        /// <summary>
        /// Awaits the URL and launches it, returning true. A ResearchLinkException from either the
        /// build or the launch is routed by status to an event and yields false; other exceptions
        /// propagate.
        /// </summary>
        private async Task<bool> TryShowLink(Task<Uri> urlTask)
        {
            try
            {
                var url = await urlTask;
                _presenter.Launch(url);
                return true;
            }
            catch (ResearchLinkException ex) when (ex.ResearchStatus == ResearchStatus.InternetError)
            {
                RaiseConfigureMessage();
                return false;
            }
            catch (ResearchLinkException ex)
            {
                FireAccountError(ex.ResearchStatus);
                return false;
            }
        }

        public virtual Task AccessResearchHome()
            => TryShowLink(_builder.BuildResearchHomeLinkAsync());

        public virtual async Task<bool> TryAccessTaxPrepPartner(int[] litePubIds, int[] fullPubIds,
            ITppInfoProvider tppInfoProvider)
        {
            var taxPrepPartnerSuccess = false;

            try
            {
                // Short-circuits: an invalid provider skips the authorizer call entirely and
                // leaves success false.
                taxPrepPartnerSuccess = tppInfoProvider.IsValid &&
                                        await _authorizer.PreAuthorizeAccessToPubIdAsync(fullPubIds);
            }
            catch (ResearchLinkException ex) when (ex.ResearchStatus == ResearchStatus.InternetError)
            {
                RaiseConfigureMessage();
                return false;
            }
            catch (ResearchLinkException ex)
            {
                FireAccountError(ex.ResearchStatus);
                return false;
            }

            // When a TPP subscription is required, failing here ends the flow with
            // TppSubscriptionRequired instead of falling back to lite content.
            if (InteractionProvider.RequiresTppSubscription && !taxPrepPartnerSuccess)
            {
                FireAccountError(ResearchStatus.TppSubscriptionRequired);
                return false;
            }

            if (taxPrepPartnerSuccess)
            {
                try
                {
                    // Errors are not handled inside this call, so a failed TPP link is swallowed
                    // below and the flow falls through to the lite fallback without any message.
                    await AccessTaxPrepPartnerCore(tppInfoProvider, false);
                    return true;
                }
                catch (ResearchLinkException)
                {
                    // do nothing
                }
            }

            // If the lite ids authorize, SmartCharts opens for the fixed product string; otherwise
            // the upgrade page opens and the result is false.
            return await TryAccessByPubId(litePubIds,
                vm => vm.AccessSmartChartsResourceAsync("ALINED"));
        }

        public virtual Task AccessTaxPrepPartner(ITppInfoProvider tppInfoProvider)
            => AccessTaxPrepPartnerCore(tppInfoProvider, true);

        /// <summary>
        /// When handleErrors is true, failures go through TryShowLink; when it is false,
        /// ResearchLinkException escapes to the caller.
        /// </summary>
        private async Task AccessTaxPrepPartnerCore(ITppInfoProvider tppInfoProvider, bool handleErrors)
        {
            // Year must parse as an int; otherwise int.Parse throws before any link is built, and
            // that exception is not a ResearchLinkException.
            var urlTask = GetUrl(_builder.BuildTaxPrepPartnerLinkAsync(
                int.Parse(tppInfoProvider.Year),
                tppInfoProvider.ProductId,
                tppInfoProvider.FormName,
                tppInfoProvider.LineNumber));

            if (handleErrors)
            {
                await TryShowLink(urlTask);
            }
            else
            {
                _presenter.Launch(await urlTask);
            }

            // Projects the builder's result to its Url so it fits the Task<Uri> that TryShowLink
            // and the launch expect.
            async Task<Uri> GetUrl(Task<TaxPrepPartnerResult> taxPrepPartnerResult)
                => (await taxPrepPartnerResult).Url;
        }

        public virtual Task AccessMasterTaxGuide()
            => TryShowLink(_builder.BuildMasterTaxGuideLinkAsync());

        public virtual Task AccessSmartChartsResourceAsync(string product)
            => TryShowLink(_builder.BuildSmartChartsLinkAsync(product));

        public virtual Task AccessLineExplanationsResourceAsync(string publication, string paragraph)
            => TryShowLink(_builder.BuildDocumentLinkAsync(publication, paragraph));

        public virtual Task AccessClientLetterResourceAsync(string productCode)
            => TryShowLink(_builder.BuildClientLetterLinkAsync(productCode));

        public virtual Task AccessUpgradeTaxResearch()
        {
            // Sets or replaces ClientID in a copy of the upgrade URL's query with the interaction
            // provider's value, then rebuilds the URI.
            var parameters = UpgradeUrl.ParseQueryString();
            parameters["ClientID"] = InteractionProvider.ClientId;
            var ub = new UriBuilder(UpgradeUrl) { Query = parameters.ToString() };
            // Task.FromResult sends the ready URI through the same launch-and-error path as built
            // links.
            return TryShowLink(Task.FromResult(ub.Uri));
        }

        public virtual Task AccessCalculator(string calculator)
            => TryShowLink(_builder.BuildCalculatorLinkAsync(calculator));

        public virtual Task AccessTools(string tool)
            => TryShowLink(_builder.BuildToolLinkAsync(tool));

        /// <summary>
        /// Returns true only when the authorizer approves and the navigation completes. A denial
        /// opens the upgrade page and returns false, and authorization errors are reported by
        /// event.
        /// </summary>
        public async Task<bool> TryAccessByPubId(int[] requiredPubId,
            Func<ResearchAndLearningViewModel, Task> navigation)
        {
            bool result;
            try
            {
                result = await _authorizer.PreAuthorizeAccessToPubIdAsync(requiredPubId);
            }
            catch (ResearchLinkException ex) when (ex.ResearchStatus == ResearchStatus.InternetError)
            {
                RaiseConfigureMessage();
                return false;
            }
            catch (ResearchLinkException ex)
            {
                FireAccountError(ex.ResearchStatus);
                return false;
            }

            if (result)
            {
                await navigation(this).ConfigureAwait(false);
                return true;
            }

            // This launch goes through TryShowLink, so its ResearchLinkException failures become
            // events rather than exceptions.
            await AccessUpgradeTaxResearch();
            return false;
        }

        /// <summary>
        /// Wraps a single id as a one-element array, so 5 becomes [5].
        /// </summary>
        public Task<bool> TryAccessByPubId(int requiredPubId, Func<ResearchAndLearningViewModel, Task> navigation)
            => TryAccessByPubId(new[] { requiredPubId }, navigation);
    }
}
