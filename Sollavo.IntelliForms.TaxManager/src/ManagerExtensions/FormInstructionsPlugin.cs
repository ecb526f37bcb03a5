/*
 * Adds an "Instructions" entry to the top menu, the F3 key, the toolbar and the tax manager
 * context menu, all bound to one command that opens the instructions for the form currently shown.
 * Each entry passes its own source word as the command parameter, and that word only feeds the
 * usage metric label. The host is kept from Initialize so the command can resolve the view model
 * and item handler when it runs rather than at registration.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.UI.ViewModel;
using System.Reactive.Disposables;
using Sollavo.IntelliForms.BaseModels.Extensions;
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {

    [Export("TaxManager", typeof (IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FormInstructionsPlugin : IPlugin {
        /// <summary>
        /// Set in Initialize and read by NavigateToFormInstructions, so the command must not run
        /// before Initialize.
        /// </summary>
        private IPluginHost _host;

        public IDisposable Initialize(IPluginHost host) {
            // All four entries share this one command instance. It has no can-execute check, so
            // the entries stay enabled and the guard inside the handler decides whether anything
            // happens.
            var openFormInstructions = new DelegateCommand<string>(NavigateToFormInstructions);
            _host = host;
            host.AddMenuItem(new PluginCommand {
                Caption = "_Instructions",
                Command = openFormInstructions,
                CommandParameter = "Menu",
                InputGesture = "F3"
            },
                             5,
                             "TopMenu",
                             "_Support",
                             "App",
                             "_Instructions");
            host.AddKeyBinding(new PluginCommand {
                Command = openFormInstructions,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.F3)
            });
            var pluginCommand = new PluginCommand
            {
                Caption = "Instructions",
                Command = openFormInstructions,
                CommandParameter = "Toolbar",
                ToolTip = "Instructions"
            };
            pluginCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/books.png");
            host.AddToolbarItem(pluginCommand, 10, "default", "default", "Instructions");
            host.AddMenuItem(new PluginCommand {
                Caption = "Instructions",
                Command = openFormInstructions,
                CommandParameter = "Contextmenu",
            },
                             3,
                             "TaxManagerContextMenu",
                             "Miscellaneous",
                             "Instructions");
            // Nothing is subscribed here, so the returned handle has nothing to undo.
            return Disposable.Empty;
        }

        private async void NavigateToFormInstructions(string src) {
            // The label is built from the entry's parameter, for example "Toolbar - Open Form
            // Instructions", or starts with "Unspecified" when there is no parameter. Because the
            // await sits inside the using, the metric scope closes only after OpenAsync finishes.
            using(new MenuUsageMetric("{0} - Open Form Instructions".FormatWith(src ?? "Unspecified"), "Tax Manager")) {
                var taxManagerVm = _host.Resolve<TaxManagerViewModel>();
                var itemHandler = _host.Resolve<IItemHandler>();
                // Returns silently when there is no view model, no formset, no active form view or
                // no item handler, so invoking the entry with no form open does nothing.
                if (taxManagerVm?.Formset == null || taxManagerVm.FormsetViewModel?.ActiveFormView == null || itemHandler == null) return;

                // The request names the active form by its key's table name and its master id,
                // with PromptOnDownload set to false.
                var instructionOpenInfo = new InstructionOpenInfo {
                    FormName = taxManagerVm.FormsetViewModel.ActiveFormView.FormKey.OriginalTableName,
                    PromptOnDownload = false,
                    MasterId = taxManagerVm.FormsetViewModel.ActiveFormView.Form.MasterId,

                };

                await itemHandler.OpenAsync(instructionOpenInfo);
            }
        }
    }
}
