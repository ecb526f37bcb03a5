/*
 * Adds a command that duplicates the selected profile to the profiles manager's menu and keyboard,
 * then opens the copy for editing. Initialize must run before the command is used, because both
 * the enable check and the execute routine read the profiles manager view model that it resolves.
 * Executing loads the selected profile through a repository helper inside the safe path executer
 * and checks that its form definition is available. It then initialises a temporary profile view
 * model, saves it as a new profile and hands the new descriptor to EditProfilePlugin.EditProfile.
 * The repair callbacks given to the helper default to message boxes.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;

using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.UI.Wpf.UserInput;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class DuplicateProfilePlugin : IPlugin
    {
        /// <summary>
        /// The executer is created only on first use of Value; the Lazy itself is passed on to
        /// SaveNewProfile and EditProfile.
        /// </summary>
        private readonly Lazy<ISafePathExecuter> _safePathExecuter;
        private readonly IIfStartCellProcessorFactory _startCellProcessorFactory;
        private readonly IIfFormsetViewModelFactory _formsetViewModelFactory;
        private readonly IMessagePresenter _messagePresenter;

        /// <summary>
        /// Built in the constructor, so it exists before Initialize subscribes to selection
        /// changes.
        /// </summary>
        public DelegateCommand<string> DuplicateSelectedProfileCommand { get; private set; }

        /// <summary>
        /// Handed to ProfilesRepositoryHelper on each run; it defaults to OnItemRepaired and can be
        /// replaced before the command executes.
        /// </summary>
        public Action ItemRepaired { get; set; }

        /// <summary>
        /// Handed to the helper with ItemRepaired; it defaults to OnRepairFailed, which receives
        /// the helper's message text.
        /// </summary>
        public Action<string> RepairFailed { get; set; }

        [ImportingConstructor]
        public DuplicateProfilePlugin(Lazy<ISafePathExecuter> safePathExecuter,
            IIfStartCellProcessorFactory startCellProcessorFactory,
            IIfFormsetViewModelFactory formsetViewModelFactory,
            IMessagePresenter messagePresenter)
        {
            _safePathExecuter = safePathExecuter;
            _startCellProcessorFactory = startCellProcessorFactory;
            _formsetViewModelFactory = formsetViewModelFactory;
            _messagePresenter = messagePresenter;
            ItemRepaired = OnItemRepaired;
            RepairFailed = OnRepairFailed;
            DuplicateSelectedProfileCommand
                = new DelegateCommand<string>(DuplicateProfileExecute, DuplicateProfileProfileCanExecute);
        }

        /// <summary>
        /// The steps run in order: load, form check, initialise, save as new, edit; any early
        /// return skips the edit step.
        /// </summary>
        private async void DuplicateProfileExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Duplicate Profile", "Profiles Manager"))
            {
                ProfileDescriptor newDescriptor;

                // The wait cursor and the temporary view model cover only loading and saving, and
                // both are disposed before the edit view opens.
                using (new WaitCursor())
                {
                    var selectedProfile = _profilesManagerViewModel.SelectedProfileTab.SelectedItem;

                    using (var viewModel = new ProfileViewViewModel(_startCellProcessorFactory, _formsetViewModelFactory))
                    {
                        // A new helper on each run, bound to the current repository and to
                        // whichever repair callbacks are set at that moment.
                        var profilesHelper = new ProfilesRepositoryHelper(_profilesManagerViewModel.ProfileRepository,
                            _messagePresenter,
                            ItemRepaired, 
                            RepairFailed);
                        // The selected Id and the temporary formset's data are passed to
                        // LoadProfile; the executer returns a result whose IsSuccess decides the
                        // branch below.
                        var result = await _safePathExecuter.Value.DoAsync(context => profilesHelper.LoadProfile(
                            context,
                            selectedProfile.Id,
                            viewModel.Formset.Data,
                            false));

                        if (result.IsSuccess)
                        {
                            var loaded = result.Value;
                            // The form is looked up by the name of the loaded data's master id.
                            var isProfileFormAvailable = await _profilesManagerViewModel.TryUpdateProfileFormsAsync(loaded.FormData.MasterId.Name);

                            if (isProfileFormAvailable)
                            {
                                viewModel.Init(loaded.FormData, loaded.Descriptor);
                            }
                            else
                            {
                                // Without the form definition the view model cannot be initialised,
                                // so no profile is created.
                                _messagePresenter.ShowMessageBox("Profile forms are currently not available.", "Duplicate Profile",
                                    SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Error);
                                return;
                            }

                            // Created with string.Empty; this same instance goes to SaveNewProfile
                            // and later to EditProfile.
                            newDescriptor = new ProfileDescriptor(string.Empty);
                            await profilesHelper.SaveNewProfile(viewModel.Formset, viewModel.FormData, viewModel.ProfileType,
                                _safePathExecuter, newDescriptor);
                        }
                        else
                        {
                            // A failed load ends the method without showing anything from here.
                            return;
                        }
                    }
                }

                // Reached only after the save step; it runs outside the using blocks, so the wait
                // cursor is already restored.
                await EditProfilePlugin.EditProfile(newDescriptor, _startCellProcessorFactory, _formsetViewModelFactory,
                    _messagePresenter, _safePathExecuter, _profilesManagerViewModel);
            }
        }

        /// <summary>
        /// Same rule as the delete command: enabled only with a selected item, which needs
        /// Initialize to have set the view model.
        /// </summary>
        private bool DuplicateProfileProfileCanExecute(string source) =>
            _profilesManagerViewModel.SelectedProfileTab.SelectedItem != null;

        /// <summary>
        /// Null until Initialize; both the enable check and the execute routine dereference it.
        /// </summary>
        private IProfilesManagerViewModel _profilesManagerViewModel;

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<IProfilesManagerViewModel>();

            _profilesManagerViewModel.SelectedProfileChanged.Subscribe(
                _ => DuplicateSelectedProfileCommand.RaiseCanExecuteChanged());

            // The menu item and the key binding share the command; their parameters "Menu" and
            // "Keyboard" become the metric prefix, e.g. "Keyboard - Duplicate Profile".
            host.AddMenuItem(new PluginCommand
            {
                Caption = @"Dup_licate Selected Profile",
                Command = DuplicateSelectedProfileCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+L"
            }, 5, "TopMenu", @"_Profiles", "SelectedProfile", @"Dup_licate Selected Profile");

            // The menu item's "Ctrl+L" is only text; this binding attaches the real Control+L
            // gesture.
            host.AddKeyBinding(new PluginCommand
            {
                Command = DuplicateSelectedProfileCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.L,
                                System.Windows.Input.ModifierKeys.Control)
            });
            return Disposable.Empty;
        }

        /// <summary>
        /// Default for ItemRepaired; it tells the user to open the repaired profile again.
        /// </summary>
        private static void OnItemRepaired()
        {
            SimpleMessageBox.Show("The profile has been successfully repaired. Please try to open the profile again.",
                "Profile Repair", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Information);
        }

        /// <summary>
        /// Default for RepairFailed; a message "Data is missing." yields "The selected profile
        /// cannot be opened. Data is missing. Please create a new profile."
        /// </summary>
        private static void OnRepairFailed(string message)
        {
            SimpleMessageBox.Show(
                $"The selected profile cannot be opened. {message} Please create a new profile.", 
                "Profile Error", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Error);
        }
    }
}
