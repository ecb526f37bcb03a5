/*
 * Adds two export commands to the profiles manager. Initialize resolves the
 * ProfilesManagerViewModel and builds an "export all" and an "export marked" command. It keeps
 * their CanExecute state current from the view model's change streams, and registers a menu item
 * and a Ctrl key binding for each. Export all gathers the items of the Legacy, Business and
 * Preparer tabs and writes them as three sections, Individual, Business and Preparer, into one
 * stream named "Profiles". Export marked writes only the selected tab's marked items to a stream
 * named after that tab's type. Both check the repository connection first, ignore cancellation,
 * and log and report any other failure. The column layouts come from the LegacyIf metadata
 * classes.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics;
using EventMetrics = Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.IntelliForms.ProfileImports.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Plugins
{
    /// <summary>
    /// MEF exports this plugin under the "ProfilesManager" contract and builds it through the
    /// importing constructor below.
    /// </summary>
    [Export("ProfilesManager", typeof(IPlugin))]
    public class ExportProfilesPlugin : IPlugin
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        private readonly IExportStreamResolver _exportStreamResolver;
        private readonly IProfileExporter _profileExporter;
        private readonly ISafePathExecuter _safePathExecuter;

        /// <summary>
        /// Assigned only in Initialize. The CanExecute lambdas and the export handlers all
        /// dereference it, so Initialize must run before any command is used.
        /// </summary>
        private ProfilesManagerViewModel _profilesManagerViewModel;

        [ImportingConstructor]
        public ExportProfilesPlugin(IExportStreamResolver exportStreamResolver, IProfileExporter profileExporter, ISafePathExecuter safePathExecuter)
        {
            _exportStreamResolver = exportStreamResolver;
            _profileExporter = profileExporter;
            _safePathExecuter = safePathExecuter;
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<ProfilesManagerViewModel>();

            // The string parameter is ignored in CanExecute. The command is enabled as soon as any
            // tab holds at least one item.
            var exportAllProfilesCommand = new DelegateCommand<string>(
                ExportAllProfilesExecute, 
                s => _profilesManagerViewModel.ProfileTabs.Any(t => t.AllItems.Any()));

            // Throttle collapses a burst of item changes into a single re-check, made 0.5 s after
            // the last change. Throttle emits on a scheduler thread, so ObserveOnDispatcher brings
            // the RaiseCanExecuteChanged call back to the UI thread.
            _profilesManagerViewModel.ProfileLoaderProxy.OnItemsChanged
                    .Throttle(TimeSpan.FromSeconds(0.5))
                    .ObserveOnDispatcher()
                    .Subscribe(_ => exportAllProfilesCommand.RaiseCanExecuteChanged());

            // Enablement depends only on the currently selected tab, so marks on other tabs do not
            // enable this command.
            var exportMarkedProfilesCommand = new DelegateCommand<string>(
                ExportMarkedProfilesExecute, 
                s => _profilesManagerViewModel.SelectedProfileTab.MarkedItems.Any());

            // Raised directly on each MarkedProfilesChanged notification, with no throttle or
            // dispatcher hop.
            _profilesManagerViewModel.MarkedProfilesChanged.Subscribe(_ => exportMarkedProfilesCommand.RaiseCanExecuteChanged());

            // CommandParameter becomes the source label of the usage metric. Choosing this menu
            // item records "Menu - Export All Profiles".
            host.AddMenuItem(new PluginCommand
            {
                Caption = "Expo_rt All Profiles",
                Command = exportAllProfilesCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+R"
            }, 5.5, "TopMenu", "_Profiles", "Data", "Expo_rt All Profiles");

            // The same command is bound to Ctrl+R with the source "Keyboard", so menu and shortcut
            // uses are counted apart in the metrics.
            host.AddKeyBinding(new PluginCommand
            {
                Command = exportAllProfilesCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.R, ModifierKeys.Control)
            });

            host.AddMenuItem(new PluginCommand
            {
                Caption = "Expor_t Marked Profiles",
                Command = exportMarkedProfilesCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+P"
            }, 5.6, "TopMenu", "_Profiles", "Data", "Expor_t Marked Profiles");

            // Ctrl+P runs the marked export with the source "Keyboard", mirroring the Ctrl+R
            // binding above.
            host.AddKeyBinding(new PluginCommand
            {
                Command = exportMarkedProfilesCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.P, ModifierKeys.Control)
            });

            // Disposing this result does nothing. The subscriptions made above are not ended
            // through it.
            return Disposable.Empty;
        }

        /// <summary>
        /// Returns true when the profile repository is not connected, after first running
        /// _safePathExecuter with a delegate that calls JumpToError. Callers stop their export when
        /// it returns true.
        /// </summary>
        private async Task<bool> DataPathDisconnected()
        {
            if (!_profilesManagerViewModel.ProfileRepository.IsConnected)
            {
                await _safePathExecuter.DoAsync(ctx =>
                {
                    ctx.JumpToError();
                    // The delegate must return a Task, and Task.FromResult(0) supplies one that
                    // has already completed.
                    return Task.FromResult(0);
                }, false);
                return true;
            }
            return false;
        }

        private async void ExportAllProfilesExecute(string source)
        {
            // The metric wraps the whole export, including the connection check and every early
            // return. A null source is recorded as "Unspecified - Export All Profiles".
            using (new EventMetrics.MenuUsageMetric("{0} - Export All Profiles".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                if (await DataPathDisconnected())
                {
                    return;
                }

                // The three sequences start empty, so a tab type that is missing still reaches
                // WriteProfiles with no items.
                var allProfiles = Enumerable.Empty<Forms.Storage.IFormDescriptor>();
                var businessProfiles = Enumerable.Empty<Forms.Storage.IFormDescriptor>();
                var preparerProfiles = Enumerable.Empty<Forms.Storage.IFormDescriptor>();
                // If two tabs have the same ProfileType, the later tab's items replace the earlier
                // ones. Tabs of any other type are skipped.
                foreach (var tabItem in _profilesManagerViewModel.ProfileTabs)
                {
                    switch (tabItem.ProfileType)
                    {
                        case Forms.ProfileTypes.Legacy:
                            // ToList takes a snapshot of the items, so changes made to the tab
                            // during the awaited writes do not affect what is exported.
                            allProfiles = tabItem.AllItems.ToList();
                            break;

                        case Forms.ProfileTypes.Business:
                            businessProfiles = tabItem.AllItems.ToList();
                            break;

                        case Forms.ProfileTypes.Preparer:
                            preparerProfiles = tabItem.AllItems.ToList();
                            break;
                    }
                }

                try
                {
                    // All three sections go into one stream in a fixed order: Individual,
                    // Business, then Preparer. A null stream ends the export without writing
                    // anything.
                    using (var stream = _exportStreamResolver.GetStream("Profiles"))
                    {
                        if (stream == null)
                        {
                            return;
                        }

                        await _profileExporter.WriteProfiles(stream, "Individual",
                            MetadataImportHelper.GetHeaderAndCellsFields(
                                typeof(LegacyIfIndividualProfileImportMetadata)).ToArray(), allProfiles);
                        await _profileExporter.WriteProfiles(stream, "Business",
                            MetadataImportHelper.GetHeaderAndCellsFields(
                                typeof(LegacyIfBusinessProfileImportMetadata)).ToArray(), businessProfiles);
                        await _profileExporter.WriteProfiles(stream, "Preparer",
                            MetadataImportHelper.GetHeaderAndCellsFields(typeof(LegacyIfPreparerProfileImportMetadata))
                                .ToArray(), preparerProfiles);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // Reached for any failure except OperationCanceledException, which the empty
                    // handler above swallows with no log or message.
                    Logger.ErrorException("Error exporting profiles.", ex);

                    SimpleMessageBox.Show(
                        "The profile(s) you are attempting to export could not be exported.\nPlease restart the application and try again.",
                        "Cannot Export Profiles",
                        SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
                }
            }
        }

        private async void ExportMarkedProfilesExecute(string source)
        {
            using (new EventMetrics.MenuUsageMetric("{0} - Export Marked Profiles".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                if (await DataPathDisconnected())
                {
                    return;
                }

                // Read before the awaits inside the switch, so the export uses the tab that was
                // selected when the command ran.
                var markedProfiles = _profilesManagerViewModel.SelectedProfileTab.MarkedItems;
                try
                {
                    // Each case writes to its own stream name, such as "BusinessProfiles", but
                    // uses the same section label and metadata layout as export all. A profile
                    // type outside these three cases writes nothing.
                    switch (_profilesManagerViewModel.SelectedProfileTab.ProfileType)
                    {
                        case Forms.ProfileTypes.Legacy:
                            await ExportProfilesToStream("IndividualProfiles", "Individual",
                            MetadataImportHelper.GetHeaderAndCellsFields(typeof(LegacyIfIndividualProfileImportMetadata)).ToArray(), markedProfiles);
                            break;

                        case Forms.ProfileTypes.Business:
                            await ExportProfilesToStream("BusinessProfiles", "Business",
                            MetadataImportHelper.GetHeaderAndCellsFields(typeof(LegacyIfBusinessProfileImportMetadata)).ToArray(), markedProfiles);
                            break;

                        case Forms.ProfileTypes.Preparer:
                            await ExportProfilesToStream("PreparerProfiles", "Preparer",
                            MetadataImportHelper.GetHeaderAndCellsFields(typeof(LegacyIfPreparerProfileImportMetadata)).ToArray(), markedProfiles);
                            break;
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    Logger.ErrorException("Error exporting profiles.", ex);

                    SimpleMessageBox.Show(
                        "The profile(s) you are attempting to export could not be exported.\nPlease restart the application and try again.",
                        "Cannot Export Profiles",
                        SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Opens the named stream, writes a single section of items into it, and disposes the
        /// stream when done. If the resolver returns null, nothing is written and no error is
        /// raised.
        /// </summary>
        private async Task ExportProfilesToStream(string fileName, string profileType, Tuple<string, string>[] headersAndCells, System.Collections.Generic.IEnumerable<Forms.Storage.IFormDescriptor> items)
        {
            using (var stream = _exportStreamResolver.GetStream(fileName))
            {
                if (stream == null)
                {
                    return;
                }

                await _profileExporter.WriteProfiles(stream, profileType, headersAndCells, items);
            }
        }
    }
}
