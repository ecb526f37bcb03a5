/*
 * Adds a Remove Lock for Selected Profile item under the Options menu that removes the lock on the
 * profile selected in the profiles manager. The work is delegated to the base class's
 * TryRemoveLock together with the manager's profile repository, and the base is constructed with
 * the word "profile". The subscription returned from Initialize refreshes the command's
 * availability whenever the selected profile changes.
 */
using System;
using System.ComponentModel.Composition;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class RemoveLockPlugin : BaseRemoveSelectedLock, IPlugin
    {
        [ImportingConstructor]
        public RemoveLockPlugin(Lazy<IMessagePresenter> messagePresenter, ISafePathExecuter safePathExecuter)
            : base(messagePresenter, safePathExecuter, "profile")
        {
        }

        public IDisposable Initialize(IPluginHost host)
        {
            var profilesManagerViewModel = host.Resolve<IProfilesManagerViewModel>();
            var removeLockCommand = new DelegateCommand<string>(
                async s =>
                {
                    // The Menu parameter set below yields the metric name "Menu - Remove Lock for
                    // Selected Profile", and a null parameter yields "Unspecified - Remove Lock
                    // for Selected Profile".
                    using var metrics = new MenuUsageMetric($"{s ?? "Unspecified"} - Remove Lock for Selected Profile", "Profiles Manager");

                    var repository = profilesManagerViewModel.ProfileRepository;
                    var selectedProfile = profilesManagerViewModel.SelectedProfileTab.SelectedItem;
                    // The selection is read again at execution time, so a selection cleared after
                    // CanExecute ran just does nothing.
                    if (selectedProfile is not null)
                    {
                        // The profile Id is passed for both identifying arguments.
                        await TryRemoveLock(repository, selectedProfile.Id, selectedProfile.Id);
                    }
                }, s => profilesManagerViewModel.SelectedProfileTab.SelectedItem != null);

            // Adds a captionless PluginCommand at TopMenu/_Options/File with order 3, under which
            // the next item is placed with order 1.
            host.AddMenuItem(new PluginCommand(), 3, "TopMenu", "_Options", "File");
            host.AddMenuItem(
                new PluginCommand
                {
                    Caption = "Remove _Lock for Selected Profile",
                    Command = removeLockCommand,
                    CommandParameter = "Menu"
                },
                1, "TopMenu", "_Options", "File",
                "Remove _Lock for Selected Profile");
            
            // Disposing the returned subscription stops CanExecute from being re-raised on
            // selection changes.
            return profilesManagerViewModel.SelectedProfileChanged.Subscribe(_ => removeLockCommand.RaiseCanExecuteChanged());
        }
    }
}
