/*
 * Runs the blank-forms screen. MEF exports it as a startup listener and as the selected-forms
 * provider, and the constructor builds its commands, plugins and top menu. The inner
 * forms-selection model is created only in OnApplicationStartup, so SelectedForms,
 * SelectedFormsChanged and SelectedFormsYear rely on startup having run. Opening starts either
 * from OpenFormsCommand or from the inner model's OpenSelectedForms stream, and both go through
 * OpenFormsExecute. That method gets a connected client repository, may ask which client to use,
 * and passes the selected master ids to the item handler. The shared _openInProgress flag stops a
 * second open from starting while one is still awaiting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.Runtime.Structure.Forms.Masters;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Metadata;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using System.IO;
using Sollavo.UI.Wpf.UserInput;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Unity;
using Prism.Commands;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Authorization;

namespace Sollavo.IntelliForms.BlankForms
{
    /// <summary>
    /// View model for the Blank Forms Manager.
    /// </summary>
    [Export]
    [Export(typeof(ISelectedFormMasterIdProvider))]
    [Export(typeof(IApplicationStartupListener))]
    [ExportMetadata("order", 1000)]
    public class BlankFormsManagerViewModel
        : BaseManagerViewModel,
        ISelectedFormMasterIdProvider,
        IApplicationStartupListener
    {
        /// <summary>
        /// One string serves as the contract for the plugin import and as the ContractName and
        /// AutomationId values.
        /// </summary>
        public const string BlankFormsManagerPluginContract = "BlankFormsManager";

        private readonly IPreferenceRepository _preferences;
        private readonly IFormDescriptorCatalog<TaxFormDescriptor> _formDescriptorCatalog;
        private readonly IMultiYearFormMasterRepository _formMasterMultiYearRepository;
        private readonly IItemHandler _itemHandler;
        private readonly IAuthentication _authentication;
        private readonly IFormAuthorizer _formAuthorizer;
        private readonly Forms.Storage.IRepositoryResolver _repositoryResolver;
        private readonly ISafePathExecuter _safePathExecuter;
        /// <summary>
        /// Stays true for the whole of OpenFormsExecute. OpenFormsCanExecute and the
        /// OpenSelectedForms subscription both read it to refuse re-entry.
        /// </summary>
        private bool _openInProgress;

        private UI.SelectFormsViewModel _selectFormsViewModel;

        private DelegateCommand<string> _clearAllCommand;
        private DelegateCommand<string> _chooseStateCommand;
        private DelegateCommand<string> _openInstructionsCommand;

        public override string Title
        {
            get
            {
                return "Blank Forms";
            }
            // Assignments are ignored, so Title always returns the fixed caption.
            protected set
            {
            }
        }

        public override string HelpKeyword
        {
            get
            {
                return "Blank Forms Manager";
            }
        }

        /// <summary>
        /// Together with the null CloseCommand, this means the manager offers no close action; the
        /// program is left through ExitCommand.
        /// </summary>
        public override bool CanClose
        {
            get
            {
                return false;
            }
        }

        public override System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return null;
            }
        }

        public override bool IsMenuVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsToolbarVisible
        {
            get
            {
                return true;
            }
        }

        public override string ContractName
        {
            get
            {
                return BlankFormsManagerPluginContract;
            }
        }

        public override string AutomationId => BlankFormsManagerPluginContract;

        /// <summary>
        /// This and the other forwarding command properties stay null until OnApplicationStartup
        /// copies them from the inner model. The setter notifies so that bindings pick up the later
        /// value.
        /// </summary>
        public DelegateCommand<string> ClearAllCommand
        {
            get => _clearAllCommand;
            private set
            {
                _clearAllCommand = value;
                OnPropertyChanged(nameof(ClearAllCommand));
            }
        }

        public DelegateCommand<string> ChooseStateCommand
        {
            get => _chooseStateCommand;
            private set
            {
                _chooseStateCommand = value;
                OnPropertyChanged(nameof(ChooseStateCommand));
            }
        }

        /// <summary>
        /// Created in the constructor and never replaced, so it needs no change notification.
        /// </summary>
        public DelegateCommand<string> OpenFormsCommand { get; private set; }
        public DelegateCommand<string> OpenInstructionsCommand
        {
            get => _openInstructionsCommand;
            private set
            {
                _openInstructionsCommand = value;
                OnPropertyChanged(nameof(OpenInstructionsCommand));
            }
        }

        public DelegateCommand<string> ExitCommand { get; private set; }

        public UI.SelectFormsViewModel SelectFormsViewModel
        {
            get => _selectFormsViewModel;
            private set
            {
                _selectFormsViewModel = value;
                OnPropertyChanged(nameof(SelectFormsViewModel));
            }
        }

        /// <summary>
        /// Receives IPlugin parts exported under the blank-forms contract. The constructor creates
        /// the collection before handing it to InitializePlugins.
        /// </summary>
        [ImportMany(BlankFormsManagerPluginContract, typeof(IPlugin))]
        protected ObservableCollection<IPlugin> Plugins { get; private set; }

        /// <summary>
        /// Exposes the preference repository as IMetadata; OpenFormsExecute reads the client-dialog
        /// switch through it.
        /// </summary>
        public IMetadata Preferences
        {
            get
            {
                return _preferences;
            }
        }

        /// <summary>
        /// Stores the services, creates the open and exit commands, sets up plugins, then adds the
        /// Forms, View and Support top menus with orders 1, 2 and 3.
        /// </summary>
        [ImportingConstructor]
        public BlankFormsManagerViewModel(
            IUnityContainer container,
            IPreferenceRepository preferences,
            IFormDescriptorCatalog<TaxFormDescriptor> formDescriptorCatalog,
            IMultiYearFormMasterRepository formMasterMultiYearRepository,
            IItemHandler itemHandler,
            IAuthentication authentication,
            IFormAuthorizer formAuthorizer,
            Forms.Storage.IRepositoryResolver repositoryResolver,
            ISafePathExecuter safePathExecuter)
            : base(container)
        {
            _preferences = preferences;
            _formDescriptorCatalog = formDescriptorCatalog;
            _formMasterMultiYearRepository = formMasterMultiYearRepository;
            _itemHandler = itemHandler;
            _authentication = authentication;
            _formAuthorizer = formAuthorizer;
            _repositoryResolver = repositoryResolver;
            _safePathExecuter = safePathExecuter;

            OpenFormsCommand = new DelegateCommand<string>(OpenFormsExecute, OpenFormsCanExecute);
            ExitCommand = new DelegateCommand<string>(ExitCommandExecute);

            Plugins = new ObservableCollection<IPlugin>();

            InitializePlugins(this, Plugins);
            AddMenuItem(new Sollavo.IntelliForms.BaseModels.Plugins.PluginCommand { Caption = "_Forms" }, 1d, new[] { "TopMenu", "_Forms" });
            AddMenuItem(new Sollavo.IntelliForms.BaseModels.Plugins.PluginCommand { Caption = "_View" }, 2d, new[] { "TopMenu", "_View" });
            AddMenuItem(new Sollavo.IntelliForms.BaseModels.Plugins.PluginCommand { Caption = "_Support" }, 3d, new[] { "TopMenu", "_Support" });
        }

        private bool OpenFormsCanExecute(string source)
        {
            // Returns false while an open runs or nothing is selected. Before startup
            // SelectFormsViewModel is null, and the ?? false turns that into false.
            return !_openInProgress && (SelectFormsViewModel?.Items.Any(i => i.IsSelected) ?? false);
        }

        /// <summary>
        /// The single open path, used by the command and by the inner model's stream. The usage
        /// metric wraps the whole attempt and labels a null source as "Unspecified".
        /// </summary>
        private async void OpenFormsExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Open Blank Forms", "Blank Forms Manager"))
            {
                try
                {
                    // The flag is set and CanExecute re-raised before the first await, so the open
                    // command disables at once.
                    _openInProgress = true;
                    OpenFormsCommand.RaiseCanExecuteChanged();

                    var selectedItems = SelectFormsViewModel.Items.Where(i => i.IsSelected);
                    // ToArray fixes the ids now, so selection changes made while the dialog is
                    // open do not alter what gets opened.
                    var formMasterIds = selectedItems.Select(f => f.Item.MasterId).ToArray();
                    IClientRepository clientRepository = null;
                    // The lambda takes the current repository and calls JumpToError when it is not
                    // connected, which yields a failure result.
                    Result<Unit> clientRepositoryAcquisitionResult = await _safePathExecuter.DoAsync(
                        async context =>
                        {
                            clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
                            if (clientRepository.IsConnected == false)
                            {
                                context.JumpToError();
                            }
                        },
                        true);

                    // Failure is turned into OperationCanceledException, which the catch below
                    // swallows, so the open ends without a message from this method.
                    if (clientRepositoryAcquisitionResult.IsFailure)
                    {
                        throw new OperationCanceledException();
                    }

                    var descriptors = clientRepository.Descriptors;
                    string clientName = null;
                    // When the preference is off, clientName stays null. When it is on, cancelling
                    // the modal dialog returns early, and finally still clears the flag.
                    if (Preferences.GetValue(BlankFormsMetadataKeys.ShowSelectClientTypeDialog))
                    {
                        var clientVm = new OpenClientViewModel(descriptors);
                        var clientDlg = new UI.OpenClientDialog(clientVm) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                        if (clientDlg.ShowDialog().GetValueOrDefault() == false)
                        {
                            return;
                        }

                        // Choosing existing client "X" passes "X"; choosing a new client passes
                        // null.
                        clientName = clientVm.IsExistingClient ? clientVm.SelectedClient : null;
                    }

                    // The wait cursor is disposed whether OpenAsync completes or throws.
                    using (var wait = new WaitCursor())
                    {

                        await _itemHandler.OpenAsync(formMasterIds, clientName);
                    }

                    // Subscribers are told only after a successful open; every catch returns
                    // before this point.
                    SelectFormsViewModel.FormsOpened.OnNext(SelectFormsViewModel);
                }
                catch (IOException)
                {
                    // An IOException raised while getting the repository or opening the forms is
                    // reported as an unavailable data location.
                    var title = "Data Location Not Available";
                    var message = "Selected data location is not available at this time.\nPlease select a different location.";

                    SimpleMessageBox.Show(message, title, SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);

                    return;
                }
                catch (OpenException ex)
                {
                    // When the open failed because there were no forms, the selection is cleared
                    // instead of showing the exception's caption and message.
                    if (ex.NoForms)
                    {
                        SelectFormsViewModel.ClearAllCommand.Execute(null);
                    }
                    else
                    {
                        SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), ex.Caption, ex.Message, SollavoDialogIcons.Warning, MessageBoxButton.OK);
                    }

                    return;
                }
                catch (OperationCanceledException)
                {
                    // Covers the repository failure above and any cancellation raised by the item
                    // handler.
                    return;
                }
                finally
                {
                    // Runs on every path, including the early return after the dialog is
                    // cancelled, so the command always becomes usable again.
                    _openInProgress = false;

                    OpenFormsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void ExitCommandExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Exit program", "Blank Forms Manager"))
            {
                // Exits by closing the main window, still inside the usage metric.
                Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// Lazy, so it reads the selection only when enumerated. It dereferences
        /// SelectFormsViewModel and therefore needs startup to have run.
        /// </summary>
        public IEnumerable<TaxFormDescriptor> SelectedForms =>
            SelectFormsViewModel.Items.Where(i => i.IsSelected).Select(i => i.Item);

        /// <summary>
        /// Re-emits each inner selection change as this provider, so subscribers can then read
        /// SelectedForms and SelectedFormsYear from it.
        /// </summary>
        public IObservable<ISelectedFormMasterIdProvider> SelectedFormsChanged => SelectFormsViewModel.SelectedItemsChanged.Select(s => (ISelectedFormMasterIdProvider)this);

        /// <summary>
        /// Parses the year string: "2023" gives 2023, and int.Parse throws on text that is not a
        /// number.
        /// </summary>
        public int SelectedFormsYear => int.Parse(SelectFormsViewModel.SelectedYear);

        /// <summary>
        /// Builds the inner model and copies its three commands onto this object. Open requests
        /// arriving while an open runs are dropped, and every selection change re-evaluates
        /// OpenFormsCommand. Returns an already-completed task.
        /// </summary>
        public Task OnApplicationStartup()
        {
            SelectFormsViewModel = new UI.SelectFormsViewModel(_preferences, _formMasterMultiYearRepository, _formDescriptorCatalog, _itemHandler, _authentication, _formAuthorizer);
            ClearAllCommand = SelectFormsViewModel.ClearAllCommand;
            ChooseStateCommand = SelectFormsViewModel.ChooseStateCommand;
            OpenInstructionsCommand = SelectFormsViewModel.OpenInstructionsCommand;
            SelectFormsViewModel.OpenSelectedForms.Subscribe(s => { if (!_openInProgress) OpenFormsExecute(s); });
            SelectFormsViewModel.SelectedItemsChanged.Subscribe(model => OpenFormsCommand.RaiseCanExecuteChanged());

            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// Preference keys with their defaults. The first three carry Preference attributes giving
    /// group, ranks and caption; the last two have none.
    /// </summary>
    public static class BlankFormsMetadataKeys
    {
        [Preference(Group = "Managers", SubGroup = "Blank Forms Manager", SubGroupRank = 2, Rank = 3, CustomEditorType = typeof(UI.DefaultStatePreferencesEditor))]
        public static readonly MetadataKey<string> DefaultState = new MetadataKey<string>("DefaultState", "");

        [Preference(Group = "Managers", SubGroup = "Blank Forms Manager", SubGroupRank = 3, Rank = 3, AccessText = "Reset Blank _Forms filter")]
        public static readonly MetadataKey<bool> ResetBlankFormsFilter = new MetadataKey<bool>("ResetBlankFormsFilter", true);

        /// <summary>
        /// Defaults to true, which makes OpenFormsExecute show the client-type dialog before
        /// opening.
        /// </summary>
        [Preference(Group = "Managers", SubGroup = "Blank Forms Manager", SubGroupRank = 4, Rank = 3, AccessText = "_Show \"Select Client Type\" dialog")]
        public static readonly MetadataKey<bool> ShowSelectClientTypeDialog = new MetadataKey<bool>("ShowSelectClientTypeDialog", true);

        public static readonly MetadataKey<bool> ShowWelcomeMessage = new MetadataKey<bool>("ShowWelcomeMessage", true);

        /// <summary>
        /// Defaults to an empty name-to-value dictionary.
        /// </summary>
        public static readonly MetadataKey<Dictionary<string, string>> BlankFormsFiltersStateKey = new MetadataKey<Dictionary<string, string>>("BlankFormsFiltersState", new Dictionary<string, string>(), true);
    }
}
