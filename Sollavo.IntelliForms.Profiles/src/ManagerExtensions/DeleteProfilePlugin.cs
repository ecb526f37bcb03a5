/*
 * Adds a command that deletes the selected profile to the profiles manager's menu, keyboard and
 * toolbar, and carries out the deletion. Initialize must run first, because both the command's
 * enable check and the delete routine read the profiles manager view model that it resolves. The
 * command is enabled only while a profile is selected, and this is re-checked each time the
 * selection changes. A deletion passes a connection check, an open-lock check and a confirmation
 * before the profile is removed from the repository.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.TaxManager.UI;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    /// <summary>
    /// Exported under the "ProfilesManager" contract, so it is composed together with the other
    /// plugins of that contract.
    /// </summary>
    [Export("ProfilesManager", typeof(IPlugin))]
    public class DeleteProfilePlugin : IPlugin
    {        
        private readonly IMessagePresenter _messagePresenter;
        private readonly ISafePathExecuter  _safePathExecuter;
        /// <summary>
        /// Null until Initialize assigns it; the command's enable check dereferences it.
        /// </summary>
        private IProfilesManagerViewModel _profilesManagerViewModel;
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        [ImportingConstructor]
        public DeleteProfilePlugin(IMessagePresenter messagePresenter,
            ISafePathExecuter  safePathExecuter)
        {
            _messagePresenter = messagePresenter;
            _safePathExecuter = safePathExecuter;           
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<IProfilesManagerViewModel>();

            // Each trigger passes its own source name as the parameter; the enable check ignores
            // it and looks only at whether the current tab has a selected item.
            var deleteSelectedProfileCommand = new DelegateCommand<string>(
                DeleteProfileExecute,
                s => _profilesManagerViewModel.SelectedProfileTab.SelectedItem != null);

            // Without this the command would keep the enabled state computed for the previous
            // selection; the subscription is not stored, and the method returns Disposable.Empty.
            _profilesManagerViewModel.SelectedProfileChanged.Subscribe(
                _ => deleteSelectedProfileCommand.RaiseCanExecuteChanged());

            // Registers an entry with no properties set at the _Profiles/SelectedProfile path,
            // under which the delete item is added next.
            host.AddMenuItem(new PluginCommand
            {
            }, 2, "TopMenu", @"_Profiles", "SelectedProfile");

            // All three triggers share one command instance; their CommandParameter values reach
            // DeleteProfileExecute as the source, so a toolbar click is recorded as "Toolbar -
            // Delete Profile".
            host.AddMenuItem(new PluginCommand
            {
                Caption = @"_Delete Selected Profile",
                Command = deleteSelectedProfileCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+Delete"
            }, 3, "TopMenu", @"_Profiles", "SelectedProfile", @"_Delete Selected Profile");

            // The menu and toolbar entries carry only the text "Ctrl+Delete"; this binding
            // attaches the real Control+Delete gesture to the same command.
            host.AddKeyBinding(new PluginCommand
            {
                Command = deleteSelectedProfileCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Delete,
                                System.Windows.Input.ModifierKeys.Control)
            });

            host.AddToolbarItem(new PluginCommand
            {
                Caption = "Delete Profile",
                Command = deleteSelectedProfileCommand,
                CommandParameter = "Toolbar",               
                InputGesture = "Ctrl+Delete",
                ToolTip = "Delete Selected Profile"
            }.SetImageFromPackUri(@"/Sollavo.IntelliForms.BaseModels;component/Images/Profile_delete_32.png"), 4, "default", "profile",
            "Delete Profile");

            return Disposable.Empty;
        }

        /// <summary>
        /// async void because it serves as the DelegateCommand's execute action.
        /// </summary>
        private async void DeleteProfileExecute(string source)
        {
            // A using declaration, so the metric is disposed whichever return path the method
            // takes; a null source is recorded as "Unspecified - Delete Profile".
            using var usageMetric = new MenuUsageMetric($"{source ?? "Unspecified"} - Delete Profile", "Profiles Manager");

            var repository = _profilesManagerViewModel.ProfileRepository;
            // When the repository is not connected, the user is sent to the error through the safe
            // path executer and nothing is deleted; Task.FromResult(0) only satisfies the
            // delegate's task return type.
            if (repository.IsConnected == false)
            {
                await _safePathExecuter.DoAsync(
                    c =>
                    {
                        c.JumpToError();                            
                        return Task.FromResult(0);
                    });
                return;
            }

            // Expected to be non-null, since the command is enabled only while an item is
            // selected.
            var selectedProfile = _profilesManagerViewModel.SelectedProfileTab.SelectedItem;

            // Locks are keyed by profile Id; a match means someone has the profile open, and the
            // result is null when no lock has that name.
            var lock_ = await repository.Locks
                .FirstOrDefaultAsync(l => l.LockName == selectedProfile.Id);

            if (lock_ != null)
            {
                _messagePresenter.ShowMessageBox(
                    "The profile you are attempting to delete is currently open by {0}.\nPlease close the profile and try again."
                        .FormatWith(lock_.LockedBy),
                    "Cannot Delete Open Profile",
                    SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Information);
                return;
            }

            var result = _messagePresenter.ShowMessageBox(
                $"Are you sure that you want to permanently delete this profile? \n\n{selectedProfile.Id}",
                "Delete Profile",
                SimpleMessageBoxButtons.YesNo | SimpleMessageBoxButtons.NoDefault | SimpleMessageBoxButtons.HelpEnabled,
                SimpleMessageBoxIcon.Question,
                new List<FootnoteViewModel>
                {
                    new FootnoteViewModel("WARNING: Deleted files cannot be recovered!", FootnoteType.Warning)
                },
                "Delete Profile;F1 - Delete Selected Profile Dialog"
            );

            // Only an explicit Yes continues; No or any other result leaves the profile untouched.
            if (result != SimpleMessageBoxResult.Yes)
                return;

            try
            {
                // On failure the exception is logged as a warning and reported through the static
                // SimpleMessageBox rather than the injected presenter; the method then ends
                // without rethrowing.
                await repository.Items.DeleteAsync(selectedProfile.Id);
            }
            catch (Exception ex)
            {
                Logger.WarnException("Could not delete profile", ex);

                SimpleMessageBox.Show(
                    "The profile you are attempting to delete was not successfully deleted.\nPlease restart the application and try again.",
                    "Cannot Delete Profile", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Error);
            }
        }
    }
}
