/*
 * Binds one profile repository at a time to a shared array of descriptor collections and turns
 * repository activity into change signals. ChangeRepository first ends the previous binding, then
 * groups the loader subscription and the lock-added and lock-removed handlers into one disposable.
 * Per-descriptor subscriptions, stored in each descriptor's metadata, watch the marked flag and
 * the lock state. The three subjects push null or Unit as bare signals. Dispose ends the
 * repository binding and then the subjects.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Sollavo.Core.Document;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Profiles.UI;

namespace Sollavo.IntelliForms.Profiles
{
    public class ProfileLoaderProxy : IDisposable
    {
        private IDisposable _repositorySubscription;
        private readonly IRepositoryLoader _repositoryLoader;
        /// <summary>
        /// Shared with the caller and not copied; the lock handlers change descriptors in every
        /// collection of this array.
        /// </summary>
        private readonly ObservableCollection<IFormDescriptor>[] _itemsArr;
        private readonly Subject<TabItemViewModel> _selectedItemChanged;
        private readonly Subject<TabItemViewModel> _markedItemsChanged;
        private readonly Subject<Unit> _onItemsChanged;

        public ProfileLoaderProxy(IRepositoryLoader repositoryLoader, ObservableCollection<IFormDescriptor>[] itemsArr)
        {
            _repositoryLoader = repositoryLoader;
            _itemsArr = itemsArr;

            _selectedItemChanged = new Subject<TabItemViewModel>();
            _markedItemsChanged = new Subject<TabItemViewModel>();
            _onItemsChanged = new Subject<Unit>();
        }

        public async Task CloseUpdates()
        {
            // With no active subscription this does nothing and does not yield.
            if (_repositorySubscription != null)
            {
                _repositorySubscription.Dispose();
                _repositorySubscription = null;

                // Need this here or we get cross-threading error.
                await Dispatcher.Yield();
            }
        }

        public async Task ChangeRepository(IFormRepository newRepository)
        {
            // The old subscriptions must end first, so handlers bound to the previous repository
            // stop changing the shared collections.
            await CloseUpdates();

            // Grouping the three subscriptions in one CompositeDisposable lets CloseUpdates or
            // Dispose end them together.
            _repositorySubscription = new CompositeDisposable
            {
                _repositoryLoader.Load(_itemsArr, newRepository, descriptor => descriptor,
                    descriptor => (int)descriptor.GetValue(ProfileDescriptor.ProfileTypeKey), descriptor =>
                    {
                        // This callback attaches the per-descriptor subscriptions and raises
                        // OnItemsChanged. The later callback detaches them and also raises a
                        // selection change.
                        CreateSubscription(descriptor, newRepository);
                        _onItemsChanged.OnNext(Unit.Default);
                    }, null, null, descriptor =>
                    {
                        DisposeSubscription(descriptor);
                        _onItemsChanged.OnNext(Unit.Default);
                        OnSelectedProfileChanged();
                    }),

                newRepository.OnLockAdded
                    .ObserveOnDispatcher()
                    .Subscribe(newLock => {
                        // A lock added by another client marks every descriptor with that Id, in
                        // all collections, as locked. The client's own locks leave the flag as it
                        // is.
                        foreach (var items in _itemsArr)
                            items.Where(f => f.Id == newLock.LockName
                                && !newLock.IsMyLock())
                                .ForEach(f => f.SetValue(TabItemViewModel.IsLockedKey, true));
                    }),

                newRepository.OnLockRemoved
                    .ObserveOnDispatcher()
                    .Subscribe(lockName => {
                        // Removal clears the flag without checking who owned the lock.
                        foreach (var items in _itemsArr)
                            items.Where(f => f.Id == lockName)
                                .ForEach(f => f.SetValue(TabItemViewModel.IsLockedKey, false));
                    })
            };
        }

        /// <summary>
        /// The combined subscription is stored under MetadataChangedSubscriptionKey so
        /// DisposeSubscription can find it later. It raises MarkedItemsChanged when IsMarkedKey
        /// changes and sets IsLockedKey from whether Locks holds another client's lock on this
        /// form's Id.
        /// </summary>
        private void CreateSubscription(IFormDescriptor form, IFormRepository profileRepository)
        {
            form.SetValue(TabItemViewModel.MetadataChangedSubscriptionKey, new CompositeDisposable
            {
                form.OnChanged.Subscribe(k => { if (k.Equals(TabItemViewModel.IsMarkedKey)) OnMarkedProfilesChanged(); }),
                profileRepository.Locks.Any(l => l.LockName == form.Id
                    && !l.IsMyLock()).Subscribe(isLocked => form.SetValue(TabItemViewModel.IsLockedKey, isLocked))
            });
        }

        private void DisposeSubscription(IFormDescriptor form)
        {
            // Descriptors with no stored subscription are skipped by the null-conditional call.
            form.GetValue(TabItemViewModel.MetadataChangedSubscriptionKey)?.Dispose();
        }

        public IObservable<TabItemViewModel> SelectedItemChanged => _selectedItemChanged;

        public IObservable<TabItemViewModel> MarkedItemsChanged => _markedItemsChanged;

        public IObservable<Unit> OnItemsChanged => _onItemsChanged;

        /// <summary>
        /// Null is pushed as a plain signal, so subscribers must not rely on the value they
        /// receive.
        /// </summary>
        public void OnSelectedProfileChanged()
        {
            _selectedItemChanged.OnNext(null);
        }

        public void OnMarkedProfilesChanged()
        {
            _markedItemsChanged.OnNext(null);
        }

        public void Dispose()
        {
            // The repository subscription is ended before the subjects are disposed, so its
            // callbacks stop pushing into the subjects first.
            if (_repositorySubscription != null)
            {
                _repositorySubscription.Dispose();
                _repositorySubscription = null;
            }

            _selectedItemChanged.Dispose();
            _markedItemsChanged.Dispose();
            _onItemsChanged.Dispose();
        }
    }
}
