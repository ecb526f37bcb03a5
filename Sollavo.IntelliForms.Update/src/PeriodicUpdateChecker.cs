/*
 * At startup, sets up Rx timers that run update checks in the background and publish the results
 * on two behavior subjects. Form-and-manifest checks run on the configured interval and whenever a
 * year's manifest changes. Forms-only checks run on the interval and on repository updates. Both
 * of these skip triggers while an update is in progress and are throttled. Application checks run
 * on the interval alone. Subscribers receive the latest status at once, starting from UpToDate.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Update.Interfaces;
using Sollavo.IntelliForms.Update.Properties;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// Checks for updates on a recurring basis.
    /// </summary>
    [Export(typeof(IPeriodicUpdateChecker)), Export(typeof(IApplicationStartupListener)), ExportMetadata("order", 2000)]
    internal class PeriodicUpdateChecker : IPeriodicUpdateChecker, IApplicationStartupListener 
    {
        private readonly ISubject<UpdateStatus> _onFormUpdateChecked;
        private readonly ISubject<UpdateStatus> _onApplicationUpdateChecked;
        private readonly IMultiYearFormMasterRepository _multiYearFormMasterRepository;
        private readonly IUpdater _updater;
        /// <summary>
        /// Contains the logic to execute when a check has occurred on background form updates.
        /// </summary>
        public IObservable<UpdateStatus> OnFormUpdateChecked
        {
            get
            {
                return _onFormUpdateChecked;
            }
        }

        /// <summary>
        /// Contains the logic to execute when a check has occurred on backgroud program updates.
        /// </summary>
        public IObservable<UpdateStatus> OnApplicationUpdateChecked
        {
            get
            {
                return _onApplicationUpdateChecked;
            }
        }
        
        [ImportingConstructor]
        public PeriodicUpdateChecker(IPreferenceRepository preferenceRepository,
            IUpdater updater, IMultiYearFormMasterRepository multiYearFormMasterRepository)
        {
            _multiYearFormMasterRepository = multiYearFormMasterRepository;
            _updater = updater;
            // A BehaviorSubject replays its current value to each new subscriber, so late
            // observers still see the last result; it starts out as UpToDate.
            _onFormUpdateChecked = new BehaviorSubject<UpdateStatus>(UpdateStatus.UpToDate);
            _onApplicationUpdateChecked = new BehaviorSubject<UpdateStatus>(UpdateStatus.UpToDate);
        }

        public Task OnApplicationStartup()
        {
            // The year list is read when the merged stream is subscribed below, not later.
            var manifestChangedObservables = _multiYearFormMasterRepository.AvailableYears.Select(
                    year => _multiYearFormMasterRepository.GetManifestServer(year).ManifestChanged.Select(t => Unit.Default));
            var manifestModificationObservable = _multiYearFormMasterRepository.RepositoryUpdated.Select(t => Unit.Default);
            var manifestChanged = Observable.Merge(manifestChangedObservables);
            //create an observable that will fire at the configured interval or when a manifest changes

            var periodicFormCheck = Observable.Merge(Observable.Interval(TimeSpan.FromMinutes(Settings.Default.CheckForUpdateMinutesInterval)).StartWith(0).Select(_ => Unit.Default), manifestChanged)
                .Where(_ => !_updater.UpdateInProgress)
                    .Throttle(TimeSpan.FromSeconds(1));

            // Built the same way, but triggered by repository updates instead of manifest changes,
            // and it leads to the forms-only check.
            var repoModChanged = Observable.Merge(Observable.Interval(TimeSpan.FromMinutes(Settings.Default.CheckForUpdateMinutesInterval)).StartWith(0).Select(b=>Unit.Default),
                        manifestModificationObservable)
                .Where(b => !this._updater.UpdateInProgress)
                .Throttle(TimeSpan.FromSeconds(1));
            //If CheckForFormsAndManifestsUpdatesAsync returns true
            //then there are updates available.
            periodicFormCheck.Subscribe(async _=>
            {
                var formUpdatesAvailable = await _updater.CheckForFormsAndManifestsUpdatesAsync();
                _onFormUpdateChecked.OnNext(formUpdatesAvailable ? UpdateStatus.UpdateAvailable : UpdateStatus.UpToDate);
            });
            repoModChanged.Subscribe(async _ =>
            {
                var formUpdatesAvailable = await _updater.CheckForFormsUpdatesAsync();
                // Both form streams publish to the same subject, so OnFormUpdateChecked shows
                // whichever check finished last.
                FireFormUpdateStatus(formUpdatesAvailable ? UpdateStatus.UpdateAvailable : UpdateStatus.UpToDate);
            });
            // There is no in-progress filter or throttle here: application checks run at startup
            // and on every interval.
            Observable.Interval(TimeSpan.FromMinutes(Settings.Default.CheckForUpdateMinutesInterval)).StartWith(0).Subscribe(async _ =>
            {
                var applicationUpdatesAvailable = await _updater.CheckForApplicationUpdatesAsync();
                _onApplicationUpdateChecked.OnNext(applicationUpdatesAvailable ? UpdateStatus.UpdateAvailable : UpdateStatus.UpToDate);
            });
            // Returns a completed task at once; the checks keep running through the subscriptions.
            return Task.FromResult(0);
        }
        /// <summary>
        /// Trigger a forms update when a repository event has occured
        /// </summary>
        /// <param name="status"></param>
        public void FireFormUpdateStatus(UpdateStatus status)
        {
            // Lets outside callers push a status onto the same stream the periodic checks feed.
            _onFormUpdateChecked.OnNext(status);
        }
    }
}
