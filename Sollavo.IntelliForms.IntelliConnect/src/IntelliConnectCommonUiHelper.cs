/*
 * Registers Support menu entries and opens the tax research view when the Tax Research entry is
 * chosen. It builds the research view model through the injected factory.
 */
using System.ComponentModel.Composition;
using ELDETEC.Integrations.ResearchAndLearning.Windows;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.IntelliForms.IntelliConnect.UI;
using Prism.Commands;
using Sollavo.IntelliForms.IntelliConnect.Settings;

namespace Sollavo.IntelliForms.IntelliConnect
{
    [Export]
    public class IntelliConnectCommonUiHelper
    {
        private readonly IResearchViewModelFactory _researchViewModelFactory;

        [ImportingConstructor]
        public IntelliConnectCommonUiHelper(IResearchViewModelFactory researchViewModelFactory)
        {
            _researchViewModelFactory = researchViewModelFactory;
        }

        /// <summary>
        /// Adds a caption-only "_Web Sites" parent at order 9, with no command, and a " _Tax
        /// Research" child at 9.1 beneath it. The child sends "Menu" as its command parameter,
        /// along with the caller's source.
        /// </summary>
        public void AddSupportMenu(IPluginHost host, string managerSource)
        {
            host.AddMenuItem(new PluginCommand() { Caption = "_Web Sites", Command = null }, 9, new[] { "TopMenu", "_Support", "Web", "_Web Sites" });
            host.AddMenuItem(new PluginCommand() { Caption = "_Tax Research", Command = new DelegateCommand<string>(o => HandleIntelliConnectCommand(o, managerSource)), CommandParameter = "Menu" },
                9.1, new[] { "TopMenu", "_Support", "Web", "_Web Sites", " _Tax Research" });
        }

        private void HandleIntelliConnectCommand(object obj, string source)
        {
            // The metric name is "Menu - TaxResearch" when opened from the menu, or "Unspecified -
            // TaxResearch" when the parameter is null.
            using (new Sollavo.Core.Diagnostics.Metrics.EventMetrics.MenuUsageMetric($"{obj ?? "Unspecified"} - TaxResearch", source))
            {
                var viewModel = _researchViewModelFactory.Create();
                var taxResearchDlg = new TaxResearchIntelliformsDialog();
                // The view receives the new view model and a lambda that always returns the same
                // dialog instance created just above.
                var view = new ResearchAndLearningView(viewModel, null, () => taxResearchDlg);

                // AccessUpgradeTaxResearch runs with the active window disabled and the cursor
                // suspended. Both are restored in reverse order when it returns.
                using ( new DisableActiveWindow() )
                using ( new SuspendCurrentCursor() )
                    viewModel.AccessUpgradeTaxResearch();
            }
        }
    }
}
