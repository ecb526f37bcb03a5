/*
 * Adds Mark All and Unmark All commands to the Tools menu and the toolbar, which set or clear the
 * IsMarkedKey flag on every item of the selected profile tab. Both commands are built in
 * Initialize once the manager view model is resolved, and they are enabled only while that tab has
 * any items. Two subscriptions keep that enabled state current: one reacts to selection changes,
 * and the other reacts to tab changes. The tab-change subscription also clears the marks on every
 * tab except the newly selected one, so marks survive only on the tab being shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Profiles.UI;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class MarkUnmarkAllPlugin : IPlugin
    {
        public DelegateCommand<string> MarkAllCommand { get; private set; }
        public DelegateCommand<string> UnmarkAllCommand { get; private set; }

        public IDisposable Initialize(IPluginHost host)
        {
            // This must run before the commands are built, because their CanExecute lambdas read
            // the view model.
            _profilesManagerViewModel = host.Resolve<ProfilesManagerViewModel>();

            // The check is on whether the tab has items, not on the selection. For example, with
            // tab A holding 3 items and tab B holding none, both commands are enabled on A and
            // disabled on B.
            MarkAllCommand = new DelegateCommand<string>(MarkAllExecute, _ => _profilesManagerViewModel.SelectedProfileTab.AllItems.Any());
            UnmarkAllCommand = new DelegateCommand<string>(UnmarkAllExecute, _ => _profilesManagerViewModel.SelectedProfileTab.AllItems.Any());

            // When the selection is changed, update the CanExecute
            _profilesManagerViewModel.SelectedProfileChanged.Subscribe(_ =>
            {
                MarkAllCommand.RaiseCanExecuteChanged();
                UnmarkAllCommand.RaiseCanExecuteChanged();
            });

            // Reset all marks when tab changes
            _profilesManagerViewModel.OnProfileTabChanged.Subscribe(profileVm =>
            {
                // Except removes the selected tab by equality. With tabs [A, B, C] and C selected,
                // A and B lose their marks and C keeps its marks.
                var removedTabs = profileVm.ProfileTabs.Except(new List<TabItemViewModel>
                {
                    profileVm.SelectedProfileTab,
                });

                foreach (var tab in removedTabs)
                {
                    tab.AllItems.ForEach(f =>
                    {
                        // The mark is written through the item's indexer under IsMarkedKey, the
                        // same key that MarkAllExecute and UnmarkAllExecute write.
                        f[TabItemViewModel.IsMarkedKey] = false;
                    });
                }

                // The new tab may have a different number of items, so both commands re-check
                // CanExecute.
                MarkAllCommand.RaiseCanExecuteChanged();
                UnmarkAllCommand.RaiseCanExecuteChanged();
            });

            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Mark All Files",
                Command = MarkAllCommand,
                CommandParameter = "Menu",
            }, 1, "TopMenu", "_Tools", "Tools", "_Mark All Files");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Unmark All Files",
                Command = UnmarkAllCommand,
                CommandParameter = "Menu",
            }, 2, "TopMenu", "_Tools", "Tools", "_Unmark All Files");
            var markAllToolbarCmd = new PluginCommand
            {
                Caption = "Mark All",
                Command = MarkAllCommand,
                CommandParameter = "Toolbar",
                ToolTip = "Mark All Displayed Profiles"
            };
            markAllToolbarCmd.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Checkbox_checked.png");
            host.AddToolbarItem(markAllToolbarCmd, 4, "default", "profile", "Mark All");
            var unmarkAllToolbarCmd = new PluginCommand
            {
                Caption = "Unmark All",
                Command = UnmarkAllCommand,
                CommandParameter = "Toolbar",
                ToolTip = "Unmark All Displayed Profiles"
            };
            unmarkAllToolbarCmd.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Checkbox_unchecked.png");
            host.AddToolbarItem(unmarkAllToolbarCmd, 5, "default", "profile", "Unmark All");

            return Disposable.Empty;
        }

        private void MarkAllExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Mark All Displayed Profiles".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                // Only items of the selected tab are marked, and other tabs are left as they are.
                _profilesManagerViewModel.SelectedProfileTab.AllItems.ForEach(f =>
                {
                    f[TabItemViewModel.IsMarkedKey] = true;
                });
            }
        }

        private void UnmarkAllExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Unmark All Displayed Profiles".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                _profilesManagerViewModel.SelectedProfileTab.AllItems.ForEach(f =>
                {
                    f[TabItemViewModel.IsMarkedKey] = false;
                });
            }
        }

        /// <summary>
        /// Assigned in Initialize and null before that.
        /// </summary>
        ProfilesManagerViewModel _profilesManagerViewModel;
    }
}
