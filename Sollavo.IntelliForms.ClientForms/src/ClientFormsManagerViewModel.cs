/*
 * Serves as the view model for a non-closable Client Forms pane. At startup it subscribes to the
 * resolver's client repository stream and loads each new repository's clients into a sorted,
 * searchable view. Selecting a client clears the marks, tears down the previous forms load and
 * loads that client's forms repository through the safe path executer. Each loaded form gets a
 * subscription bundle, stored in its own metadata, that mirrors marking into a shared set, guards
 * completion changes and tracks other users' year locks. Selection, marking and forms-collection
 * changes are published as observables, and saved clients are selected now or queued until they
 * load.
 */
using Microsoft.Win32;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Document;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Intelliforms.ClientForms.UI;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.UI.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Unity;

namespace Sollavo.IntelliForms.ClientForms
{
	/// <summary>
	/// The type is exported as itself and as a startup and client-saved listener, with order
	/// metadata of -100 attached.
	/// </summary>
	[Export]
	[Export(typeof(IApplicationStartupListener))]
	[ExportMetadata("order", -100)]
    [Export(typeof(IClientSavedListener))]
    public class ClientFormsManagerViewModel : BaseManagerViewModel, IApplicationStartupListener, IClientSavedListener
	{
		/// <summary>
		/// ContractName, AutomationId and the plugin import all use this string, so plugins
		/// exported under it end up in Plugins.
		/// </summary>
		public const string ClientFormsManagerPluginContract = "ClientFormsManager";

		protected static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

		public override string Title
		{
			get
			{
				return "Client Forms";
			}
			protected set
			{
				// We don't do anything here on purpose as we don't want to ever change our Title.
			}
		}

		public override string HelpKeyword
		{
			get
			{
				return "Client Forms Manager";
			}
		}

		/// <summary>
		/// Together with the null CloseCommand, this keeps the pane from being closed.
		/// </summary>
		public override bool CanClose
		{
			get
			{
				return false;
			}
		}

		public override ICommand CloseCommand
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
				return ClientFormsManagerPluginContract;
			}
		}

		public override string AutomationId
		{
			get
			{
				return ClientFormsManagerPluginContract;
			}
		}

		/// <summary>
		/// The constructor also assigns a fresh collection and hands it to InitializePlugins.
		/// </summary>
		[ImportMany(ClientFormsManagerPluginContract, typeof(IPlugin))]
		protected ObservableCollection<IPlugin> Plugins { get; private set; }

		/// <summary>
		/// These are per-form metadata entries: the subscription bundle made in
		/// CreateFormSubscription (default null), the user's mark flag, and whether another user's
		/// lock covers the form's year.
		/// </summary>
		public static readonly MetadataKey<CompositeDisposable> MetadataChangedSubscriptionKey = new MetadataKey<CompositeDisposable>("Form_ToDispose", null);
		public static readonly MetadataKey<bool> IsMarkedKey = new MetadataKey<bool>("Form_IsMarked", false);
		public static readonly MetadataKey<bool> IsLockedKey = new MetadataKey<bool>("Form_IsLocked", false);

		/// <summary>
		/// Holds names from OnClientSaved that were not yet loaded; SelectClient consumes one entry
		/// when a client with that Header arrives.
		/// </summary>
		private readonly List<string> _clientsList;

		private readonly IPreferenceRepository _preferences;
		private readonly IRepositoryResolver _repositoryResolver;
		/// <summary>
		/// Carries search text into the throttled filter pipeline built in the constructor.
		/// </summary>
		private readonly Subject<string> _clientSearchChanged;

		private IClientRepository _clientRepository;
		private readonly ObservableCollection<EditableClient> _clients;
		/// <summary>
		/// These one-element arrays wrap _clients and _forms because _repositoryLoader.Load
		/// receives arrays of target collections.
		/// </summary>
		private readonly ObservableCollection<EditableClient>[] _clientsArr;
		private EditableClient _selectedClient;
		private IDisposable _clientRepositoryDisposable;
		private int _filteredClientsCount;

		private IFormRepository _currentFormRepository;
		private readonly ObservableCollection<IFormDescriptor> _forms;
		private readonly ObservableCollection<IFormDescriptor>[] _formsArr;
		/// <summary>
		/// While a form is in this list, HandleOnCompleteFormChanged ignores it, so reverting
		/// IsComplete from code does not rerun the lock check and update.
		/// </summary>
		private readonly IList<IFormDescriptor> _ignoreCompleteChanged = new List<IFormDescriptor>();
		/// <summary>
		/// Owns the forms load and the lock-event subscriptions for the selected client; it is
		/// rebuilt each time the client changes.
		/// </summary>
		private IDisposable _currentFormRepositoryDisposable;
		private bool _searchEnabled;
		private string _clientToSearch;
		private IFormDescriptor _selectedForm;

		private readonly IMessagePresenter _messagePresenter;
		private readonly IRepositoryLoader _repositoryLoader;
		private readonly ISafePathExecuter _safePathExecuter;

		private readonly Subject<Unit> _onMarkedFormsChanged = new Subject<Unit>();
		private readonly Subject<Unit> _onSelectedClientChanged = new Subject<Unit>();
		private readonly Subject<Unit> _onSelectedFormChanged = new Subject<Unit>();
		private readonly Subject<Unit> _onFormsCollectionChanged = new Subject<Unit>();

		public IEnumerable<IFormDescriptor> Forms
		{
			get
			{
				return _forms;
			}
		}

		public IFormDescriptor SelectedForm
		{
			get
			{
				return _selectedForm;
			}
			// Raises both notifications even when the same form is assigned again.
			set
			{
				_selectedForm = value;
				OnPropertyChanged("SelectedForm");
				HandleOnSelectedFormChanged();
			}
		}

		public IPreferenceRepository Preferences
		{
			get { return _preferences; }
		}

		/// <summary>
		/// GetDefaultView returns the same view for the same collection on every call, so the
		/// Contains check adds the Header sort only once however often this getter runs.
		/// </summary>
		public ICollectionView ClientsView
		{
			get
			{
				var cvClients = CollectionViewSource.GetDefaultView(_clients);
				var sortByHeader = new SortDescription("Header", ListSortDirection.Ascending);
				if (!cvClients.SortDescriptions.Contains(sortByHeader))
					cvClients.SortDescriptions.Add(sortByHeader);
				return cvClients;
			}
		}

		public EditableClient SelectedClient
		{
			get
			{
				return _selectedClient;
			}
			set
			{
				// Marks are cleared before the reload because the load callback restores IsMarked
				// from _markedItems, which would otherwise carry marks across clients.
				_selectedClient = value;
                _markedItems.Clear();

                // UpdateClientItems is async void, so listeners notified below may still see the
                // previous SelectedClientFormRepository until the new load finishes.
                UpdateClientItems();
				HandleOnSelectedClientChanged();

				OnPropertyChanged("SelectedClient");
			}
		}

		public bool SearchEnabled
		{
			get { return _searchEnabled; }
			set
			{
				if (_searchEnabled == value)
					return;
				_searchEnabled = value;
				// Re-pushes the current text so the throttled handler applies or removes the
				// filter.
				_clientSearchChanged.OnNext(_clientToSearch);
				OnPropertyChanged("SearchEnabled");
			}
		}

		public string ClientToSearch
		{
			get { return _clientToSearch; }
			set
			{
				if (_clientToSearch == value)
					return;
				_clientToSearch = value;
				// Only string.Empty disables search, so null still counts as enabled. Clearing
				// "ab" to "" sets SearchEnabled false, and of the two pushes it causes, the
				// throttle keeps only the last.
				SearchEnabled = value != string.Empty;
				_clientSearchChanged.OnNext(_clientToSearch);
				OnPropertyChanged("ClientToSearch");
			}
		}
		
		public IObservable<Unit> OnMarkedFormsChanged
		{
			get { return _onMarkedFormsChanged; }
		}
		
		public IObservable<Unit> OnSelectedClientChanged
		{
			get { return _onSelectedClientChanged; }
		}
		
		public IObservable<Unit> OnSelectedFormChanged
		{
			get { return _onSelectedFormChanged; }
		}
		
		public IObservable<Unit> OnFormsCollectionChanged
		{
			get { return _onFormsCollectionChanged; }
		}

		public IClientRepository ClientRepository
		{
			get { return _clientRepository; }
		}

		public IFormRepository SelectedClientFormRepository
		{
			get { return _currentFormRepository; }
		}

		/// <summary>
		/// Counts every loaded client, while FilteredClientsCount counts only those passing the
		/// view filter.
		/// </summary>
		public int TotalClientsCount
		{
			get
			{
				return _clients.Count;
			}
		}
		
		public int FilteredClientsCount
		{
			get
			{
				return _filteredClientsCount;
			}
			private set
			{
				_filteredClientsCount = value;
				OnPropertyChanged("FilteredClientsCount");
			}
		}

		public DelegateCommand<string> MarkAllCommand { get; private set; }
		public DelegateCommand<string> UnmarkAllCommand { get; private set; }

		private readonly HashSet<string> _markedItems;

		[ImportingConstructor]
		public ClientFormsManagerViewModel(IPreferenceRepository preferences,
			IUnityContainer container,
			IRepositoryResolver repositoryResolver,
			IMessagePresenter messagePresenter,
			IRepositoryLoader repositoryLoader,
			ISafePathExecuter safePathExecuter)
			: base(container)
		{
			_preferences = preferences;
			_repositoryResolver = repositoryResolver;

			_clients = new ObservableCollection<EditableClient>();
			_clientsArr = new[] { _clients };

			_forms = new ObservableCollection<IFormDescriptor>();
			_formsArr = new[] { _forms };
			
			_messagePresenter = messagePresenter;
			_repositoryLoader = repositoryLoader;
			_safePathExecuter = safePathExecuter;

			// Both commands are enabled only while any form is loaded;
			// NotifyFormsCollectionChanged re-evaluates them.
			MarkAllCommand = new DelegateCommand<string>(MarkAllExecute, _ => Forms.Any());
			UnmarkAllCommand = new DelegateCommand<string>(UnmarkAllExecute, _ => Forms.Any());

			Plugins = new ObservableCollection<IPlugin>();
			InitializePlugins(this, Plugins);

			AddMenuItem(new PluginCommand { Caption = "_Clients" }, 1, "TopMenu", "_Clients");
			AddMenuItem(new PluginCommand { Caption = "_Options" }, 2, "TopMenu", "_Options");
			AddMenuItem(new PluginCommand { Caption = "_Tools" }, 3, "TopMenu", "_Tools");
			AddMenuItem(new PluginCommand { Caption = "_Support" }, 4, "TopMenu", "_Support");

			_clientSearchChanged = new Subject<string>();
			// Only a value followed by 400 ms without another push gets through, and it is handled
			// on the dispatcher because the view is touched. The argument is ignored and the
			// fields are read instead.
			_clientSearchChanged
				.Throttle(TimeSpan.FromMilliseconds(400))
				.ObserveOnDispatcher()
				.Subscribe(l =>
				{
					if (!_searchEnabled)
					{
						ClientsView.Filter = null;
					}
					else
					{
						// The existing predicate reads _clientToSearch live, so a refresh is
						// enough to apply new text.
						if (ClientsView.Filter != null)
							ClientsView.Refresh();
						else
						{
							ClientsView.Filter =
								o =>
									o is EditableClient c &&
									c.Header.ContainsIgnoreCase(_clientToSearch);
						}
					}
				});

			// Filtered counts follow the view, and the total follows the source collection.
			ClientsView.CollectionChanged += ClientsView_CollectionChanged;
			_clients.CollectionChanged +=
				(sender, args) => { OnPropertyChanged("TotalClientsCount"); };

			_messagePresenter = messagePresenter;
			_markedItems = new HashSet<string>();
			_clientsList = new List<string>();
		}

		private void HandleOnSelectedClientChanged()
		{
			_onSelectedClientChanged.OnNext(Unit.Default);
		}
		
		private void HandleOnSelectedFormChanged()
		{
			_onSelectedFormChanged.OnNext(Unit.Default);
		}
		
		private void HandleOnMarkedFormsChanged()
		{
			_onMarkedFormsChanged.OnNext(Unit.Default);
		}

		/// <summary>
		/// This runs after IsComplete has already changed, so wasComplete holds the new value. An
		/// open lock reverts it, otherwise the completion date is set or deleted and the form is
		/// persisted, with a revert if saving fails.
		/// </summary>
		private async void HandleOnCompleteFormChanged(IFormDescriptor descriptor)
		{
			if (_ignoreCompleteChanged.Contains(descriptor))
				return;

			var descriptorYear = descriptor.GetValue(FormDescriptor.FormMasterKey).Year.ToString();
            
			// A lock counts as open when its name equals the form master's year as a string.
			// Unlike the IsLocked subscription, this check does not exclude this user's own locks.
			var isOpen = await _currentFormRepository.Locks.Any(l => l.LockName == descriptorYear);
			var wasComplete = descriptor.GetValue(FormDescriptor.IsCompleteKey);
			if (isOpen)
			{
				_ignoreCompleteChanged.Add(descriptor);
				// Restores the previous value while the form is listed in _ignoreCompleteChanged,
				// so this change does not re-enter the handler.
				descriptor.SetValue(FormDescriptor.IsCompleteKey, !wasComplete);
				_ignoreCompleteChanged.Remove(descriptor);

				_messagePresenter.ShowMessageBox("The form you are attempting to mark as complete is currently open.\nPlease close the form and try again.", "Cannot Complete Open Form", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
				return;
			}

			if (wasComplete)
			{
				// CompleteWasSetKey is set only on completion and is left alone when completion is
				// undone.
				descriptor.SetValue(FormDescriptor.CompleteDateKey, DateTime.Now);
				descriptor.SetValue(FormDescriptor.CompleteWasSetKey, true);
			}
			else
				descriptor.DeleteValue(FormDescriptor.CompleteDateKey);
			try
			{
				await _currentFormRepository.UpdateDescriptorAsync(descriptor);
			}
			catch (Exception)
			{
				_ignoreCompleteChanged.Add(descriptor);
				descriptor.SetValue(FormDescriptor.IsCompleteKey, !wasComplete);
				_ignoreCompleteChanged.Remove(descriptor);

				_messagePresenter.ShowMessageBox("The form you are attempting to mark as complete cannot be updated.",
					"Cannot Complete Open Form", SimpleMessageBox.SimpleMessageBoxButtons.OK,
					SimpleMessageBox.SimpleMessageBoxIcon.Lightning);
			}
		}

		private void NotifyFormsCollectionChanged()
		{
			_onFormsCollectionChanged.OnNext(Unit.Default);
			MarkAllCommand.RaiseCanExecuteChanged();
			UnmarkAllCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// This reads _currentFormRepository, so it needs the new forms repository to be assigned
		/// before it runs.
		/// </summary>
		private void CreateFormSubscription(IFormDescriptor descriptor)
		{
			var subscription = new CompositeDisposable();
			subscription.Add(descriptor.OnChanged.Subscribe(key =>
			{
				if (key.Equals(IsMarkedKey))
				{
					// Mirrors the mark into _markedItems by Id, so marks survive a form being
					// reloaded for the same client.
					if (descriptor.GetValue(IsMarkedKey))
						_markedItems.Add(descriptor.Id);
					else
						_markedItems.Remove(descriptor.Id);

					HandleOnMarkedFormsChanged();
				}
				else if (key.Equals(FormDescriptor.IsCompleteKey))
					HandleOnCompleteFormChanged(descriptor);
			}));
			// This sets IsLocked from whether another user's lock matches the form's year; the
			// later lock-event handlers also update it.
			subscription.Add(_currentFormRepository.Locks.Any(l => l.LockName == descriptor.GetValue(FormDescriptor.FormMasterKey).Year.ToString() && !l.IsMyLock()).Subscribe(isLocked =>
			{
				descriptor.SetValue(IsLockedKey, isLocked);
			}));

			// The bundle is stored on the form itself so that DisposeFormSubscription can find it
			// when the loader removes the form.
			descriptor.SetValue(MetadataChangedSubscriptionKey, subscription);
		}

		/// <summary>
		/// Forms without a bundle return the key's null default, which is why the call is
		/// null-conditional.
		/// </summary>
		private void DisposeFormSubscription(IFormDescriptor form)
		{
			(form.GetValue(MetadataChangedSubscriptionKey))?.Dispose();
		}

		private async void UpdateClientItems()
		{
			// The old load is disposed first, then the dispatcher yields so queued UI work from
			// the teardown runs before the new load starts.
			if (_currentFormRepositoryDisposable != null)
			{
				_currentFormRepositoryDisposable.Dispose();
				_currentFormRepositoryDisposable = null;
				await Dispatcher.Yield();
			}
			if (SelectedClient != null)
			{
				// A failure is only logged, and _currentFormRepositoryDisposable then stays null.
				var result = await _safePathExecuter.DoAsync(ChangeClientFormsRepository);
				if (result.IsFailure)
				{
					Logger.WarnException("While loading client forms", result.Exception);
				}
			}
			else
			{ 
				_currentFormRepository = null;
			}
		}
		
		private async Task ChangeClientFormsRepository(ISafeExecuterContext context)
		{
			if (!_clientRepository.IsConnected)
				context.JumpToError();

			// The forms repository is looked up by the client's Header; if it is missing or
			// disconnected, the code jumps to the error path.
			_currentFormRepository = await _clientRepository.Items.GetItemAsync(_selectedClient.Header);
			if (_currentFormRepository == null || !_currentFormRepository.IsConnected)
			{
				context.JumpToError();
				return;
			}

			_currentFormRepositoryDisposable = new CompositeDisposable
			{
				_repositoryLoader.Load(_formsArr, _currentFormRepository, descriptor => descriptor, id => 0, descriptor =>
				{
					// IsMarked is restored before the subscription exists, so this initial value
					// does not reach the OnChanged handler or raise OnMarkedFormsChanged.
					descriptor.SetValue(IsMarkedKey, _markedItems.Contains(descriptor.Id));

					CreateFormSubscription(descriptor);
					NotifyFormsCollectionChanged();
				}, null, descriptor => { SelectedForm = descriptor; }, descriptor =>
				{
					DisposeFormSubscription(descriptor);
					NotifyFormsCollectionChanged();
				}),
				_currentFormRepository.OnLockAdded.ObserveOnDispatcher().Subscribe(newLock =>
				{
					// Locks the forms whose year string equals the new lock's name, unless the
					// lock belongs to this user.
					Forms.GroupBy(f => f.GetValue(FormDescriptor.FormMasterKey).Year.ToString()).Where(g => g.Key == newLock.LockName && !newLock.IsMyLock()).SelectMany(g => g).ForEach(f => f.SetValue(IsLockedKey, true));
				}),
				_currentFormRepository.OnLockRemoved.ObserveOnDispatcher().Subscribe(lockName =>
				{
					// Unlocks by name alone, without checking who owned the removed lock.
					Forms.GroupBy(f => f.GetValue(FormDescriptor.FormMasterKey).Year.ToString()).Where(g => g.Key == lockName).SelectMany(g => g).ForEach(f => f.SetValue(IsLockedKey, false));
				})
			};
		}
		
		private async Task ChangeClientRepository(IClientRepository newRepository)
		{
			// The old client load is disposed and the dispatcher yields before SelectedClient is
			// reset to null, which also tears down the forms load.
			if (_clientRepositoryDisposable != null)
			{
				_clientRepositoryDisposable.Dispose();
				await Dispatcher.Yield();
			}
			SelectedClient = null;
			_clientRepository = newRepository;
			_clientRepositoryDisposable = _repositoryLoader.Load(_clientsArr, _clientRepository,
				clientId =>
					new EditableClient((string)clientId, _clientRepository, _messagePresenter, _safePathExecuter), id => 0,
				null, model =>
				{
					// This callback selects a model only while no client is selected.
					if (SelectedClient == null)
						SelectedClient = model;
				}, SelectClient, null);
		}

		private void MarkAllExecute(string source)
		{
			// A null source is recorded as "Unspecified" in the usage metric.
			using (new MenuUsageMetric($"{source ?? "Unspecified"} - Mark All Displayed Forms", "Client Forms Manager"))
			{
				// Each assignment fires that form's OnChanged, which updates _markedItems and
				// raises OnMarkedFormsChanged once per form.
				Forms.ForEach(i => i[IsMarkedKey] = true);
			}
		}

		private void UnmarkAllExecute(string source)
		{
			using (new MenuUsageMetric($"{source ?? "Unspecified"} - Unmark All Displayed Forms", "Client Forms Manager"))
			{
				Forms.ForEach(i => i[IsMarkedKey] = false);
			}
		}

		private void ClientsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The view is enumerated so the count reflects the active filter.
			if (sender is CollectionView view)
				FilteredClientsCount = view.OfType<object>().Count();
		}

		private void SelectClient(EditableClient client)
		{
			// Only names queued by OnClientSaved are selected, and removing the name makes each
			// queued selection happen once.
			if (!_clientsList.Contains(client.Header))
				return;

			_clientsList.Remove(client.Header);
			SelectedClient = client;
		}

		public Task OnApplicationStartup()
		{
			// Every repository the resolver pushes replaces the previous one through
			// ChangeClientRepository.
			_repositoryResolver.ClientRepository.Subscribe((async repo => await ChangeClientRepository(repo)));
			return Task.FromResult(0);
		}

		public void OnClientSaved(string clientName)
		{
			// A loaded client is selected at once; otherwise the name is queued for SelectClient,
			// and saving an unloaded client twice queues it twice.
			var client = _clients.FirstOrDefault(c => c.Header == clientName);
			if (client != null)
			{
				SelectedClient = client;
			}
			else
			{
				_clientsList.Add(clientName);
			}
		}
	}
}
