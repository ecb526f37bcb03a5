using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// The blank forms to choose from: every installed form of the years offered, each one
    /// enabled unless IFormAuthorizer locks it, with the commands of the Blank Forms manager and
    /// the Add Forms dialog (Clear All, Choose State, Instructions). The list is made again when
    /// the form masters are updated or the authorized states change.
    /// </summary>
    public class SelectFormsViewModel : BaseModel, IDisposable
    {
        private readonly IPreferenceRepository _preferences;
        private readonly IMultiYearFormMasterRepository _formMasterRepository;
        private readonly IFormDescriptorCatalog<TaxFormDescriptor> _formDescriptorCatalog;
        private readonly IItemHandler _itemHandler;
        private readonly IFormAuthorizer _formAuthorizer;
        private readonly Subject<Unit> _selectedItemsChanged = new Subject<Unit>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private IList<int> _limitYears;
        private string _selectedYear;
        private bool _showYearFilter = true;
        private bool _showApprovalColumn;

        public event EventHandler HandleAgencyReset;
        public event EventHandler HandleChooseState;

        public SelectFormsViewModel(IPreferenceRepository preferences,
            IMultiYearFormMasterRepository formMasterRepository,
            IFormDescriptorCatalog<TaxFormDescriptor> formDescriptorCatalog,
            IItemHandler itemHandler,
            IAuthentication authentication,
            IFormAuthorizer formAuthorizer)
        {
            _preferences = preferences;
            _formMasterRepository = formMasterRepository;
            _formDescriptorCatalog = formDescriptorCatalog;
            _itemHandler = itemHandler;
            _formAuthorizer = formAuthorizer;

            Items = new ObservableCollection<FormItemModel<TaxFormDescriptor>>();
            OpenSelectedForms = new Subject<string>();
            FormsOpened = new Subject<SelectFormsViewModel>();

            ClearAllCommand = new DelegateCommand<string>(ClearAllExecute, _ => Items.Any(i => i.IsSelected));
            ChooseStateCommand = new DelegateCommand<string>(ChooseStateExecute);
            OpenInstructionsCommand = new DelegateCommand<string>(OpenInstructionsExecute, _ => Items.Any(i => i.IsSelected));

            _disposables.Add(_formMasterRepository.RepositoryUpdated.ObserveOnDispatcher().Subscribe(_ => LoadItems()));
            _disposables.Add(authentication.AuthorizationInfoChanged.ObserveOnDispatcher().Subscribe(_ => LoadItems()));
            // The forms opened clear the selection; the view resets its filters itself.
            _disposables.Add(FormsOpened.Subscribe(_ => ClearSelection()));

            LoadItems();
        }

        public IPreferenceRepository Preferences => _preferences;

        public ObservableCollection<FormItemModel<TaxFormDescriptor>> Items { get; private set; }

        /// <summary>
        /// The states of the listed forms, for the state filter to choose from.
        /// </summary>
        public IEnumerable<string> States
        {
            get { return Items.Select(i => i.Item.Agency == null ? null : i.Item.Agency.State).Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s).ToList(); }
        }

        public DelegateCommand<string> ClearAllCommand { get; private set; }
        public DelegateCommand<string> ChooseStateCommand { get; private set; }
        public DelegateCommand<string> OpenInstructionsCommand { get; private set; }

        /// <summary>
        /// Asks the host to open the selected forms; the value names where the request came from.
        /// </summary>
        public Subject<string> OpenSelectedForms { get; private set; }

        /// <summary>
        /// The host tells here that the selected forms were opened.
        /// </summary>
        public Subject<SelectFormsViewModel> FormsOpened { get; private set; }

        public IObservable<Unit> SelectedItemsChanged => _selectedItemsChanged;

        /// <summary>
        /// The path from a listed item to its form's year, which the view's year filter matches
        /// with SelectedYear.
        /// </summary>
        public const string YearPropertyName = "Item.MasterId.Year";

        /// <summary>
        /// The years whose forms are offered, newest first.
        /// </summary>
        public IEnumerable<string> Years => AvailableYears().OrderByDescending(y => y).Select(y => y.ToString());

        /// <summary>
        /// The year of the year filter; the newest year offered until one is chosen.
        /// </summary>
        public string SelectedYear
        {
            get { return _selectedYear ?? Years.FirstOrDefault(); }
            set
            {
                _selectedYear = value;
                OnPropertyChanged(nameof(SelectedYear));
            }
        }

        public bool ShowYearFilter
        {
            get { return _showYearFilter; }
            set
            {
                _showYearFilter = value;
                OnPropertyChanged(nameof(ShowYearFilter));
            }
        }

        public bool ShowApprovalColumn
        {
            get { return _showApprovalColumn; }
            set
            {
                _showApprovalColumn = value;
                OnPropertyChanged(nameof(ShowApprovalColumn));
            }
        }

        /// <summary>
        /// Offers only the forms of the given years (the Add Forms dialog: the open return's year).
        /// </summary>
        public void LimitYears(IEnumerable<int> years)
        {
            _limitYears = years.ToList();
            _selectedYear = null;
            LoadItems();
            OnPropertyChanged(nameof(Years));
            OnPropertyChanged(nameof(SelectedYear));
        }

        /// <summary>
        /// The view calls this when the list's selection changed.
        /// </summary>
        public void OnSelectedItemsChanged()
        {
            ClearAllCommand.RaiseCanExecuteChanged();
            OpenInstructionsCommand.RaiseCanExecuteChanged();
            _selectedItemsChanged.OnNext(Unit.Default);
        }

        private IEnumerable<int> AvailableYears()
        {
            var years = _formMasterRepository.AvailableYears;
            return _limitYears == null ? years : years.Where(_limitYears.Contains);
        }

        private void LoadItems()
        {
            var years = new HashSet<int>(AvailableYears());
            var selected = new HashSet<TaxFormDescriptor>(Items.Where(i => i.IsSelected).Select(i => i.Item));

            foreach (var item in Items)
                item.IsSelectedChanged -= ItemSelectedChanged;
            Items.Clear();

            foreach (var descriptor in _formDescriptorCatalog.GetInstalledDescriptors().Where(d => years.Contains(d.MasterId.Year)))
            {
                // A form that the authorizer locks is listed but cannot be picked.
                var item = new FormItemModel<TaxFormDescriptor>(descriptor) { IsEnabled = !_formAuthorizer.IsFormLocked(descriptor) };
                item.IsSelected = selected.Contains(descriptor);
                item.IsSelectedChanged += ItemSelectedChanged;
                Items.Add(item);
            }
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(States));
            OnSelectedItemsChanged();
        }

        private void ItemSelectedChanged(object sender, Sollavo.Core.Model.IsSelectedChangedEventArgs e)
        {
            OnSelectedItemsChanged();
        }

        private void ClearSelection()
        {
            foreach (var item in Items)
                item.IsSelected = false;
        }

        private void ClearAllExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? UsageMetricResources.Unspecified} - Clear All", "Blank Forms Manager"))
            {
                ClearSelection();
                HandleAgencyReset?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ChooseStateExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? UsageMetricResources.Unspecified} - Choose State", "Blank Forms Manager"))
            {
                HandleChooseState?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void OpenInstructionsExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? UsageMetricResources.Unspecified} - Instructions", "Blank Forms Manager"))
            {
                var infos = Items.Where(i => i.IsSelected)
                    .Select(i => new InstructionOpenInfo { FormName = i.Item.Name, MasterId = i.Item.MasterId, PromptOnDownload = true })
                    .ToArray();
                await _itemHandler.OpenAsync<InstructionOpenInfo>(infos);
            }
        }

        public void Dispose()
        {
            _disposables.Dispose();
            foreach (var item in Items)
                item.IsSelectedChanged -= ItemSelectedChanged;
        }
    }
}
