/*
 * Adds tax line research to the tax manager. Initialize resolves the tax manager view model and
 * builds a command whose enabled state and action both depend on the active cell's TPP details. It
 * also adds a support menu and subscribes to active-cell changes, so the command re-checks whether
 * it can run. The returned subscription is what the host disposes to end that tracking.
 */
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect.UI;
using Sollavo.IntelliForms.TaxManager;
using Sollavo.Runtime.UI.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using ELDETEC.Integrations.ResearchAndLearning.Windows;

namespace Sollavo.IntelliForms.IntelliConnect.Plugins
{
    [Export("TaxManager", typeof(IPlugin))]
    class TaxManagerPlugin : IPlugin, IDisposable
    {
        private readonly IntelliConnectCommonUiHelper _uiHelper;
        private readonly IResearchViewModelFactory _researchViewModelFactory;

        private DelegateCommand<string> AccessResearchCommand { get; set; }

        private readonly CompositeDisposable _toDispose = new CompositeDisposable();

        [ImportingConstructor]
        public TaxManagerPlugin(IResearchViewModelFactory researchViewModelFactory)
        {
            _researchViewModelFactory = researchViewModelFactory;
            _uiHelper = new IntelliConnectCommonUiHelper(_researchViewModelFactory);
        }

        public IDisposable Initialize(IPluginHost host)
        {
            var viewModel = host.Resolve<TaxManagerViewModel>();

            // Both delegates capture the view model resolved here, so each call reads the formset
            // as it stands at that moment.
            AccessResearchCommand = new DelegateCommand<string>(
                o => LaunchTppResearchForCurrentCell(o, viewModel),
                o => CanLaunchTppResearchForCurrentCell(o, viewModel));

            _uiHelper.AddSupportMenu(host, "Tax Manager");

            // The command's enabled state follows the active cell; teardown ends that subscription.
            return viewModel.FormsetViewModel.ActiveCellViewChanged.Subscribe(OnActiveCellViewChanged);
        }

        private void OnActiveCellViewChanged(IActiveCellViewModel cellViewModel)
        {
            AccessResearchCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A fresh TppInfoProvider is built from the formset on every query, so validity follows
        /// whichever cell is active when asked.
        /// </summary>
        private bool CanLaunchTppResearchForCurrentCell(object source, TaxManagerViewModel taxManagerViewModel)
        {
            var tpp = new TppInfoProvider(taxManagerViewModel.FormsetViewModel);
            return tpp.IsValid;
        }

        private void LaunchTppResearchForCurrentCell(object source, TaxManagerViewModel taxManagerViewModel)
        {
            var tpp = new TppInfoProvider(taxManagerViewModel.FormsetViewModel);
            // Checked again here because Execute on a Prism DelegateCommand does not consult the
            // can-execute delegate.
            if (!tpp.IsValid)
                return;

            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Tax Line Research", $"Tax Manager {tpp.FormName} {tpp.LineNumber}"))
            {
                var taxResearchVM = _researchViewModelFactory.Create();
                var taxResearchDlg = new TaxResearchIntelliformsDialog();
                var view = new ResearchAndLearningView(taxResearchVM, null, () => taxResearchDlg);
                taxResearchVM.AccessTaxPrepPartner(tpp);
            }
        }

        public void Dispose()
        {
            _toDispose.Dispose();
        }
    }
}
