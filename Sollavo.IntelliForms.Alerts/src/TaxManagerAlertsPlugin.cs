/*
 * Tax Manager plugin that adds a form-alert toolbar button and a Forms menu entry, both bound to
 * one command. The command is enabled only while the active form view has an alert. Each
 * active-form change re-evaluates it and shows or collapses the button. Initialize must run before
 * the command is used, because both the predicate and the execute path read the opened-client info
 * it stores.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Infrastructure;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Presentation;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Intelliforms.Alerts.UI;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.Intelliforms.Alerts
{
    /// <summary>
    /// NonShared creation gives each import its own instance with its own client info and command.
    /// </summary>
    [Export("TaxManager", typeof(IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TaxManagerAlertsPlugin : IPlugin
    {
        private readonly IMessagePresenter<IFormAlertMessage> _formAlertPresenter;
        private readonly IFormAlertResolver _alertResolver;
        private IOpenedClientInfo _openedClientInfo;

        [ImportingConstructor]
        public TaxManagerAlertsPlugin(IFormAlertResolver alertResolver, IMessagePresenter<IFormAlertMessage> formAlertPresenter)
        {
            _alertResolver = alertResolver;
            _formAlertPresenter = formAlertPresenter;
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _openedClientInfo = host.Resolve<IOpenedClientInfo>();
            // Both the toolbar button and the menu item share this command, so their enabled state
            // always agrees.
            var formAlertsCommand = new DelegateCommand<string>(FormAlertExecute, _ => _alertResolver.HasFormAlert(_openedClientInfo.FormsetViewModel.ActiveFormView));
            var alertButton = new FormAlertsView
            {
                FormAlertsButton = { Command = formAlertsCommand },
                Visibility = formAlertsCommand.CanExecute(null) ? Visibility.Visible : Visibility.Collapsed
            };

            host.AddUiElement("MenuBarPlugins", alertButton);
            // This entry with no caption or command is registered at position 2 as the "Alert"
            // parent under _Forms; the clickable item follows at position 4.
            host.AddMenuItem(new PluginCommand(), 2, "TopMenu", "_Forms", "Alert");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Form Alert...",
                Command = formAlertsCommand,
                CommandParameter = "Menu"
            }, 4, "TopMenu", "_Forms", "Alert", "_Form Alert...");

            // Disposing the returned subscription stops the button and command from tracking later
            // form changes.
            return _openedClientInfo.FormsetViewModel.ActiveFormViewChanged.Subscribe(f =>
            {
                // RaiseCanExecuteChanged makes bound controls re-query the command, and the
                // button's visibility is recomputed separately because it is not bound to
                // CanExecute.
                formAlertsCommand.RaiseCanExecuteChanged();
                alertButton.Visibility = formAlertsCommand.CanExecute(null) ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// async void suits a command callback, but the caller cannot await it or observe its
        /// exceptions.
        /// </summary>
        private async void FormAlertExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Form Alert".FormatWith(source ?? "Unspecified"), "Tax Manager"))
            {
                // The metric scope closes only after the presenter's task completes.
                await _openedClientInfo.FormsetViewModel.ActiveFormView.TryResolveAndShowAlert(_alertResolver, _formAlertPresenter);
            }
        }
    }
}
