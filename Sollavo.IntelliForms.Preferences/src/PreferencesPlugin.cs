/*
 * Adds Preferences toolbar buttons and menu items to the host it is initialized in, chosen by the
 * host's contract name. Each command carries the parameter "<contract>.Toolbar" or
 * "<contract>.Menu", which arrives in ShowPreferences as the source string. ShowPreferences wraps
 * it with a tab name in a PreferenceItem and passes it to the injected item handler; the string
 * has the dotted form that PreferenceOpener splits for its usage metric.
 */
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Prism.Commands;
using Sollavo.Core.Diagnostics;
using System;
using System.Reactive.Disposables;

namespace Sollavo.IntelliForms.Preferences
{
    [Export("GlobalPlugins", typeof(IPlugin))]
    public class PreferencesPlugin : IPlugin
    {
        private readonly IItemHandler _opener;

        [ImportingConstructor]
        public PreferencesPlugin(IItemHandler opener)
        {
            _opener = opener;
        }

        #region Implementation of IPlugin

        public IDisposable Initialize(IPluginHost host)
        {
            // Hosts with any other contract name get nothing, and Disposable.Empty is returned in
            // every case, so disposing the result removes none of the registrations.
            switch (host.ContractName)
            {
                case "ClientFormsManager":
                    InitializeClientFormsManager(host);
                    break;
                case "BlankFormsManager":
                    InitializeBlankFormsManager(host);
                    break;
                case "ProfilesManager":
                    InitializeProfilesManager(host);
                    break;
                case "TaxManager":
                    InitializeTaxManager(host);
                    break;
            }

            return Disposable.Empty;
        }

        private void InitializeClientFormsManager(IPluginHost host)
        {
            const string contract = "ClientFormsManager";
            // The toolbar and menu commands both open the "Managers" tab, which PreferenceOpener
            // matches against the dialog's group keys; only the parameter suffix differs, so the
            // metric can tell the two entry points apart.
            var prefToolbarButton = new PluginCommand
            {
                Caption = "Preferences",
                ToolTip = "Show Client Forms Preferences",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Managers")),
                CommandParameter = contract + ".Toolbar"
            };
            prefToolbarButton.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Cog_edit.png");
            host.AddToolbarItem(prefToolbarButton, 11, "default", "app", "Show Client Forms Preferences");

            // A command with no caption is added at the segments ending in "Prefs", and the next
            // call places the real item under the same segments plus "_Preferences...".
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Options", "Prefs");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Preferences...",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Managers")),
                CommandParameter = contract + ".Menu"
            }, 1, "TopMenu", "_Options", "Prefs", "_Preferences...");
        }

        private void InitializeBlankFormsManager(IPluginHost host)
        {
            const string contract = "BlankFormsManager";
            var prefToolbarButton = new PluginCommand
            {
                Caption = "Preferences",
                ToolTip = "Open Blank Forms Preferences",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Managers")),
                CommandParameter = contract + ".Toolbar"
            };
            prefToolbarButton.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Cog_edit.png");
            host.AddToolbarItem(prefToolbarButton, 5, "default", "app", "Show Blank Forms Preferences");

            host.AddMenuItem(new PluginCommand(), 3, "TopMenu", "_Forms", "Preferences");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "Prefere_nces...",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Managers")),
                CommandParameter = contract + ".Menu"
            }, 4, "TopMenu", "_Forms", "Preferences", "Prefere_nces...");
        }

        public void InitializeProfilesManager(IPluginHost host)
        {
            // Unlike the other hosts, no captionless command is added first, and the parameter is
            // written out rather than built from a constant.
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Preferences...",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Managers")),
                CommandParameter = "ProfilesManager.Menu"
            }, 1, "TopMenu", "_Options", "_Preferences...");
        }

        public void InitializeTaxManager(IPluginHost host)
        {
            const string contract = "TaxManager";
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "E_dit", "Preferences");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Preferences...",
                Command = new DelegateCommand<string>(o => ShowPreferences(o, "Forms")),
                CommandParameter = contract + ".Menu"
            }, 1, "TopMenu", "E_dit", "_Preferences...");
        }

        #endregion

        private void ShowPreferences(string source, string tabToOpen)
        {
            // Whatever OpenAsync returns is discarded and not awaited, so the command handler
            // returns as soon as the call returns.
            _opener.OpenAsync(
                new PreferenceItem {Source = source, SelectedTabName = tabToOpen}
                );
        }
    }
}
