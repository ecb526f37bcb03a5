using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class NewProfilePlugin : IPlugin
    {
        [ImportingConstructor]
        public NewProfilePlugin(
            IProfileFormResolver profileFormResolver,
            IIfStartCellProcessorFactory startCellProcessorFactory,
            IIfFormsetViewModelFactory formsetViewModelFactory,
            IMessagePresenter messagePresenter,
            Lazy<ISafePathExecuter> safePathExecuter)
        {
            _profileFormResolver = profileFormResolver;
            _startCellProcessorFactory = startCellProcessorFactory;
            _formsetViewModelFactory = formsetViewModelFactory;
            _messagePresenter = messagePresenter;
            _safePathExecuter = safePathExecuter;
            // The command has no CanExecute, so it is always enabled; executing it relies on
            // Initialize having set _profilesManagerViewModel first.
            _newProfileCommand = new DelegateCommand<string>(NewProfileExecute);
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<ProfilesManagerViewModel>();

            // An entry with no caption or command is registered at the "Profile" path, ahead of
            // the New Profile item under that path.
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Profiles", "Profile");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "New _Profile",
                Command = _newProfileCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+I"
            }, 2, "TopMenu", "_Profiles", "Profile", "New _Profile");
            host.AddKeyBinding(new PluginCommand
            {
                Command = _newProfileCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.I, ModifierKeys.Control),
            });
            var newProfileToolbarCmd = new PluginCommand
            {
                Caption = "New Profile",
                Command = _newProfileCommand,
                CommandParameter = "Toolbar",
                InputGesture = "Ctrl+I",
                ToolTip = "Add New Profile"
            };
            newProfileToolbarCmd.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/profile_new.png");
            host.AddToolbarItem(newProfileToolbarCmd, 2, "default", "profile", "New Profile");

            return Disposable.Empty;
        }

        /// <summary>
        /// Used only as the ProfileView save callback. The helper gets null for both repair
        /// callbacks, unlike the helper in EditProfilePlugin, and its bool result is returned
        /// unchanged.
        /// </summary>
        private async Task<bool> SaveProfile(ProfileViewViewModel viewModel)
        {
            var profilesRepositoryHelper = new ProfilesRepositoryHelper(
                _profilesManagerViewModel.ProfileRepository,
                _messagePresenter,
                null,
                null);

            return await profilesRepositoryHelper.SaveNewProfile(viewModel.Formset, viewModel.FormData, viewModel.ProfileType, _safePathExecuter, null);
        }

        private async void NewProfileExecute(string source)
        {
            using (new MenuUsageMetric("{0} - New Profile".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                var selectProfileDlgVm = new SelectProfileTypeDialogViewModel { SelectedProfileType = _profilesManagerViewModel.SelectedProfileTab.ProfileType };
                var selectProfileDlg = new SelectProfileTypeDialog(selectProfileDlgVm);

                var selectProfileDlgResult = selectProfileDlg.ShowDialog();
                // ShowDialog returns bool?, and only an explicit true continues; null or false
                // ends the command with nothing else done.
                if (selectProfileDlgResult.HasValue && selectProfileDlgResult.Value)
                {
                    // The resolver is keyed by the profile type's ToString() text.
                    var newProfileFormName = _profileFormResolver.GetProfileFormName(selectProfileDlgVm.SelectedProfileType.ToString());
                    bool isProfileFormAvailable = await _profilesManagerViewModel.TryUpdateProfileFormsAsync(newProfileFormName);
                    if (isProfileFormAvailable)
                    {
                        var viewModel = new ProfileViewViewModel(_startCellProcessorFactory, _formsetViewModelFactory);
                        // Init with only a type starts a blank profile, whereas the edit path
                        // initialises from loaded form data.
                        viewModel.Init(selectProfileDlgVm.SelectedProfileType);

                        var view = new ProfileView(viewModel, () => SaveProfile(viewModel));
                        view.ShowDialog();

                        // This runs after the view closes, whether or not anything was saved. If
                        // no tab has the chosen type, FirstOrDefault assigns null.
                        _profilesManagerViewModel.SelectedProfileTab = _profilesManagerViewModel.ProfileTabs.FirstOrDefault(tab => tab.ProfileType == selectProfileDlgVm.SelectedProfileType);
                    }
                    else
                    {
                        // Same failure message as the edit path, but titled "Add Profile", and no
                        // view is opened.
                        _messagePresenter.ShowMessageBox(
                            "Profile forms are currently not available.",
                            "Add Profile",
                            SimpleMessageBoxButtons.Ok,
                            SimpleMessageBoxIcon.Error);
                    }
                }
            }
        }

        private readonly IProfileFormResolver _profileFormResolver;
        private readonly IIfStartCellProcessorFactory _startCellProcessorFactory;
        private readonly IIfFormsetViewModelFactory _formsetViewModelFactory;
        private readonly IMessagePresenter _messagePresenter;
        private readonly Lazy<ISafePathExecuter> _safePathExecuter;
        private ProfilesManagerViewModel _profilesManagerViewModel;
        /// <summary>
        /// Created once in the constructor and shared by the menu item, the key binding and the
        /// toolbar button.
        /// </summary>
        private readonly DelegateCommand<string> _newProfileCommand;
    }
}
