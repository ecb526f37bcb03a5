/*
 * Watches the current profile and client repositories for disconnection and rebuilds them through
 * the resolver once the selected forms folder exists again. Each repository published by the
 * resolver replaces the previous Disconnected subscription. A disconnect while the folder is
 * missing starts a 2-second repeating timer; the tick that finds the folder stops and clears it,
 * then posts UpdateRepositories to the application dispatcher. Timer creation and clearing share
 * one lock, so at most one timer is held.
 */
using System;
using System.Reactive.Disposables;
using System.Timers;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public class RepositoryMonitor : IDisposable
    {
        private readonly IRepositoryResolver _repositoryResolver;
        private IDisposable _connectionProfileSubscription;
        private IDisposable _connectionClientSubscription;
        private readonly object _lockObj = new object();
        private CompositeDisposable _toDispose;

        public RepositoryMonitor(IRepositoryResolver repositoryResolver, Infrastructure.Interfaces.IPreferenceRepository preferences)
        {
            _repositoryResolver = repositoryResolver;
            _preferences = preferences;

            SubscribeToRepositoryChanges();
        }

        /// <summary>
        /// Runs from the constructor and again from the resolver while IsInitialized is false.
        /// Reading either stream can throw, for instance when a repository folder cannot be made;
        /// the catch then leaves an empty composite so Dispose still works, and IsInitialized
        /// unchanged.
        /// </summary>
        public void SubscribeToRepositoryChanges()
        {
            _toDispose?.Dispose();
            try
            {
                _toDispose = new CompositeDisposable
                {
                    _repositoryResolver.ProfileRepository.Subscribe(AttachToProfileRepository),
                    _repositoryResolver.ClientRepository.Subscribe(AttachToClientRepository),
                };
                IsInitialized = true;
            }
            catch
            {
                _toDispose = new CompositeDisposable();
            }
        }

        public bool IsInitialized { get; private set; }

        private readonly Infrastructure.Interfaces.IPreferenceRepository _preferences;
        private string SelectedPath => _preferences.GetValue<string>(Infrastructure.InfrastructureMetadataKeys.SelectedFormsPathKey);

        private Timer _timer;

        /// <summary>
        /// Each newly published repository replaces the previous disconnect subscription, so only
        /// the current one is watched.
        /// </summary>
        private void AttachToProfileRepository(IFormRepository profileRepository)
        {
            DisposeConnectionProfileSubcription();
            _connectionProfileSubscription = profileRepository.Disconnected.Subscribe(DisconnectedHandler);
        }

        private void AttachToClientRepository(IClientRepository clientRepository)
        {
            DisposeConnectionClientSubcription();
            _connectionClientSubscription = clientRepository.Disconnected.Subscribe(DisconnectedHandler);
        }

        /// <summary>
        /// The path argument is not used; only whether the selected forms folder exists matters,
        /// and a folder that still exists starts no timer.
        /// </summary>
        private void DisconnectedHandler(string disconnectedPath)
        {
            lock (_lockObj)
            {
                if (!System.IO.Directory.Exists(SelectedPath))
                {
                    if (_timer == null)
                    {
                        _timer = new Timer(2000)
                        {
                            AutoReset = true
                        };
                        _timer.Elapsed += TimerElapsed;
                        _timer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, hence the lock; the null check skips a tick
        /// already queued after the timer was cleared.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_lockObj)
            {
                if (System.IO.Directory.Exists(SelectedPath))
                {
                    if (_timer != null)
                    {
                        _timer.Stop();
                        _timer = null;
                        // Posts the rebuild to the application's dispatcher rather than running it
                        // on the timer thread; the returned task is not awaited.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() => _repositoryResolver.UpdateRepositories()));
                    }
                }
            }
        }

        private void DisposeConnectionProfileSubcription()
        {
            if (_connectionProfileSubscription != null)
            {
                _connectionProfileSubscription.Dispose();
                _connectionProfileSubscription = null;
            }
        }

        private void DisposeConnectionClientSubcription()
        {
            if (_connectionClientSubscription != null)
            {
                _connectionClientSubscription.Dispose();
                _connectionClientSubscription = null;
            }
        }

        public void Dispose()
        {
            DisposeConnectionProfileSubcription();
            DisposeConnectionClientSubcription();
            _toDispose.Dispose();
        }
    }
}
