/*
 * Adds an "edit selected profile" command to the profiles manager. It can be reached from a menu
 * item, the Ctrl+S key binding, a toolbar button or a double-click on a profile. The constructor
 * stores the injected services and builds the command, but the command only works after Initialize
 * has resolved the manager view model, because both CanExecute and Execute read its selected tab.
 * Executing loads the selected profile through the safe path executer and checks that the
 * profile's forms are available. It then shows a modal ProfileView whose save callback writes the
 * profile back. Two static callbacks, passed to the repository helper, show the messages for a
 * repaired or unrecoverable profile.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class EditProfilePlugin : IPlugin
    {
        [ImportingConstructor]
        public EditProfilePlugin(
            IIfStartCellProcessorFactory startCellProcessorFactory,
            IIfFormsetViewModelFactory formsetViewModelFactory,
            IMessagePresenter messagePresenter,
            Lazy<ISafePathExecuter> safePathExecuter)
        {
            _startCellProcessorFactory = startCellProcessorFactory;
            _formsetViewModelFactory = formsetViewModelFactory;
            _messagePresenter = messagePresenter;
            _safePathExecuter = safePathExecuter;

            // These static properties are reassigned each time a plugin instance is built, and
            // EditProfile reads them at call time, so whatever last set them decides what every
            // edit shows.
            ItemRepaired = OnItemRepaired;
            RepairFailed = OnRepairFailed;

            // The string parameter carries where the command came from ("Menu", "Keyboard",
            // "Toolbar", "GridDoubleClick") and is used only to label the usage metric.
            EditSelectedProfileCommand = new DelegateCommand<string>(EditProfileExecute, EditProfileCanExecute);
        }

        public DelegateCommand<string> EditSelectedProfileCommand { get; private set; }
        public static Action ItemRepaired { get; set; }
        public static Action<string> RepairFailed { get; set; }

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<IProfilesManagerViewModel>();

            // Re-evaluates CanExecute on every selection change, so the menu, key and toolbar
            // entries sharing this one command enable and disable together.
            _profilesManagerViewModel.SelectedProfileChanged.Subscribe(_ => EditSelectedProfileCommand.RaiseCanExecuteChanged());
            // A double-click calls Execute directly, which skips the command's own guard, so
            // CanExecute is checked first; without it, an empty selection would reach
            // selectedProfile.Id in EditProfile. EditProfileCanExecute ignores its parameter, so
            // string.Empty is enough for the check.
            _profilesManagerViewModel.ProfileDoubleClicked.Subscribe(profile => { if (EditSelectedProfileCommand.CanExecute(string.Empty)) { EditSelectedProfileCommand.Execute("GridDoubleClick"); } });

            host.AddMenuItem(new PluginCommand
            {
                Caption = "Edit _Selected Profile",
                Command = EditSelectedProfileCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+S"
            }, 4, "TopMenu", "_Profiles", "SelectedProfile", "Edit _Selected Profile");
            host.AddKeyBinding(new PluginCommand
            {
                Command = EditSelectedProfileCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.S, ModifierKeys.Control),
            });
            var editProfileToolbarCmd = new PluginCommand
            {
                Caption = "Edit Profile",
                Command = EditSelectedProfileCommand,
                CommandParameter = "Toolbar",
                InputGesture = "Ctrl+S",
                ToolTip = "Edit Selected Profile"
            };
            editProfileToolbarCmd.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/profile_edit.png");
            host.AddToolbarItem(editProfileToolbarCmd, 3, "default", "profile", "Edit Profile");

            return Disposable.Empty;
        }

        private bool EditProfileCanExecute(string source)
        {
            // Enabled only while the current tab has a selected item.
            return _profilesManagerViewModel.SelectedProfileTab.SelectedItem != null;
        }

        /// <summary>
        /// The metric scope wraps the await, so it stays open until EditProfile finishes, which
        /// includes the whole time the modal dialog is open.
        /// </summary>
        private async void EditProfileExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Edit Profile".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                await EditProfile(_profilesManagerViewModel.SelectedProfileTab.SelectedItem, _startCellProcessorFactory, _formsetViewModelFactory, _messagePresenter, _safePathExecuter, _profilesManagerViewModel);
            }
        }

        /// <summary>
        /// Static and fully parameterised, so it uses no instance state; the repair callbacks come
        /// from the static properties.
        /// </summary>
        public static async Task EditProfile(
            IFormDescriptor selectedProfile,
            IIfStartCellProcessorFactory startCellProcessorFactory,
            IIfFormsetViewModelFactory formsetViewModelFactory,
            IMessagePresenter messagePresenter,
            Lazy<ISafePathExecuter> safePathExecuter,
            IProfilesManagerViewModel profilesManagerViewModel)
        {
            // The view model is disposed when this block exits, which happens after the dialog
            // closes, after a failed load, or after the forms check fails.
            using (var viewModel = new ProfileViewViewModel(startCellProcessorFactory, formsetViewModelFactory))
            {
                var profilesRepositoryHelper = new ProfilesRepositoryHelper(
                    profilesManagerViewModel.ProfileRepository,
                    messagePresenter,
                    ItemRepaired,
                    RepairFailed);

                // The profile is loaded into viewModel.Formset.Data. If the result is not a
                // success, the method ends without any message from this code.
                var result = await safePathExecuter.Value.DoAsync(context => profilesRepositoryHelper.LoadProfile(context, selectedProfile.Id, viewModel.Formset.Data, true), false);

                if (result.IsSuccess)
                {
                    var loaded = result.Value;
                    // The loaded profile's Lock is held for the whole edit, from the forms check
                    // through the dialog and its save, and is released when this block ends.
                    using (loaded.Lock)
                    {
                        // The forms are looked up by the profile's master form name. If the result
                        // is false, an error box is shown and the profile is not opened.
                        bool isProfileFormAvailable = await profilesManagerViewModel.TryUpdateProfileFormsAsync(loaded.FormData.MasterId.Name);
                        if (isProfileFormAvailable)
                        {
                            viewModel.Init(loaded.FormData, loaded.Descriptor);

                            // The save callback captures loaded and the original Id, so a save
                            // writes back to the same profile while its lock is still held.
                            var view = new ProfileView(viewModel, () => profilesRepositoryHelper.SaveProfile(safePathExecuter, selectedProfile.Id, loaded, viewModel));
                            view.ShowDialog();
                        }
                        else
                        {
                            messagePresenter.ShowMessageBox(
                                "Profile forms are currently not available.",
                                "Edit Profile",
                                SimpleMessageBoxButtons.Ok,
                                SimpleMessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These callbacks are static, so they use SimpleMessageBox directly instead of the
        /// injected message presenter.
        /// </summary>
        private static void OnItemRepaired()
        {
            SimpleMessageBox.Show("The profile has been successfully repaired. Please try to open the profile again.", "Profile Repair", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Information);
        }

        private static void OnRepairFailed(string message)
        {
            // The helper's message is placed mid-sentence, for example "The selected profile
            // cannot be opened. <message> Please create a new profile."
            SimpleMessageBox.Show(string.Format("The selected profile cannot be opened. {0} Please create a new profile.", message), "Profile Error", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Error);
        }

        private readonly IIfStartCellProcessorFactory _startCellProcessorFactory;
        private readonly IIfFormsetViewModelFactory _formsetViewModelFactory;
        private readonly IMessagePresenter _messagePresenter;
        private readonly Lazy<ISafePathExecuter> _safePathExecuter;
        /// <summary>
        /// Assigned only in Initialize and null before that.
        /// </summary>
        IProfilesManagerViewModel _profilesManagerViewModel;
    }
}
