/*
 * Adds commands that open client forms. One opens every marked form from a menu item; the other
 * opens the selected form from a menu item, Ctrl+O, a toolbar button and a double-click in the
 * forms grid. Both commands read the manager view model that Initialize resolves, so Initialize
 * has to run before either command is queried or executed. The view model's change streams
 * re-raise CanExecuteChanged, so the items enable and disable as marks, forms and selection
 * change. Each open adds dependent forms of the same year through GetDependentForms, hands the
 * list and the client header to the item handler, then clears all marks.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Forms.Storage;
using Prism.Commands;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;
using Sollavo.Runtime.Windows;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.UI.Wpf.UI;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.Intelliforms.ClientForms.ManagerExtensions
{
    [Export("ClientFormsManager", typeof(IPlugin))]
    public class OpenPlugin : IPlugin
    {
        /// <summary>
        /// Does the actual opening; supplied through the MEF importing constructor.
        /// </summary>
        private readonly IItemHandler _itemHandler;
        /// <summary>
        /// Enabled only while at least one form in the manager has its IsMarked value set to true.
        /// </summary>
        private readonly DelegateCommand<string> _openMarkedFilesCommand;
        /// <summary>
        /// Shared by the selected-form menu item, key binding, toolbar button and grid
        /// double-click. Each passes its own source string for the metric.
        /// </summary>
        private readonly DelegateCommand<string> _openSelectedFileCommand;
        /// <summary>
        /// Null until Initialize runs, so the can-execute lambdas built in the constructor would
        /// throw if queried before then.
        /// </summary>
        private ClientFormsManagerViewModel _clientFormsManager;

        [ImportingConstructor]
        public OpenPlugin(IItemHandler itemHandler)
        {
            _itemHandler = itemHandler;

            _openMarkedFilesCommand =
                    new DelegateCommand<string>(OpenMarkedFilesExecute,
                                                _ => _clientFormsManager.Forms.Any(i => i.GetValue(ClientFormsManagerViewModel.IsMarkedKey)));

            _openSelectedFileCommand =
                    new DelegateCommand<string>(OpenSelectedClientFileExecute,
                                                _ => _clientFormsManager.SelectedForm != null);
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _clientFormsManager = host.Resolve<ClientFormsManagerViewModel>();

            // The marked-forms check depends on both the marks and the collection itself, so
            // either kind of change must re-raise it.
            _clientFormsManager
                    .OnMarkedFormsChanged
                    .Subscribe(_ => _openMarkedFilesCommand.RaiseCanExecuteChanged());

            _clientFormsManager
                    .OnFormsCollectionChanged
                    .Subscribe(_ => _openMarkedFilesCommand.RaiseCanExecuteChanged());

            _clientFormsManager
                    .OnSelectedClientChanged
                    .Subscribe(_ => _openSelectedFileCommand.RaiseCanExecuteChanged());

            _clientFormsManager
                    .OnSelectedFormChanged
                    .Subscribe(_ => _openSelectedFileCommand.RaiseCanExecuteChanged());

            // A double-click in the ClientFormsList DataGrid opens the selected form, with
            // "DataGrid" recorded as the metric source.
            host.AddControlBinding("ClientFormsList", Control.MouseDoubleClickEvent, _openSelectedFileCommand, "DataGrid");

            host.AddMenuItem(new PluginCommand()
                             {
                                     Caption = "Open _Marked Forms",
                                     Command = _openMarkedFilesCommand,
                                     CommandParameter = "Menu"
                             },
                             4.5, new[] { "TopMenu", "_Clients", "Form", "Open _Marked Forms" });

            // The InputGesture string is text shown on the item. The keyboard shortcut itself is
            // registered by the key binding added next.
            host.AddMenuItem(new PluginCommand()
                             {
                                     Caption = "_Open Selected Form",
                                     Command = _openSelectedFileCommand,
                                     CommandParameter = "Menu",
                                     InputGesture = "Ctrl+O"
                             },
                             4, new[] { "TopMenu", "_Clients", "Form", "_Open Selected Form" });

            host.AddKeyBinding(new PluginCommand()
                               {
                                       Command = _openSelectedFileCommand,
                                       CommandParameter = "Keyboard",
                                       ShortcutKey = new KeyGesture(Key.O, ModifierKeys.Control)
                               });

            var openToolbarCommand = new PluginCommand()
                                     {
                                             Caption = "Open",
                                             Command = _openSelectedFileCommand,
                                             CommandParameter = "Toolbar",
                                             InputGesture = "Ctrl+O",
                                             ToolTip = "Open Selected Form"
                                     };
            openToolbarCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Document_index.png");

            host.AddToolbarItem(openToolbarCommand,
                                3, new[] { "default", "file", "Open" });

            // The four subscriptions above are not part of this result, so disposing it leaves
            // them attached.
            return Disposable.Empty;
        }

        /// <summary>
        /// An async void command handler: any exception other than the two caught below is not
        /// observed here.
        /// </summary>
        private async void OpenMarkedFilesExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Open Marked Forms".FormatWith(source ?? "Unspecified"), "Client Forms Manager"))
            {
                try
                {
                    // The active window is disabled and a wait cursor is shown for the whole
                    // await. Both are undone on dispose, even when the open throws.
                    using (new DisableActiveWindow())
                    using (new WaitCursor())
                    {
                        // The marked forms and their dependents are materialized with ToArray
                        // before being handed over.
                        await _itemHandler.OpenAsync(
                                GetDependentForms(_clientFormsManager.Forms
                                                , _clientFormsManager.Forms.Where(i => i.GetValue(ClientFormsManagerViewModel.IsMarkedKey))).ToArray(),
                                _clientFormsManager.SelectedClient.Header);

                        // Marks are cleared only after a successful open; a thrown exception skips
                        // this line and leaves them in place.
                        _clientFormsManager.UnmarkAllCommand.Execute(source);
                    }
                }
                catch (OpenException ex)
                {
                    // OpenException supplies its own caption and message, which are shown as a
                    // warning over the currently active window.
                    SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(),
                                             ex.Caption, ex.Message,
                                             SollavoDialogIcons.Warning, MessageBoxButton.OK);
                }
                catch (OperationCanceledException)
                {
                    // This is a user choice. Don't report it.
                }
            }
        }

        private async void OpenSelectedClientFileExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Open Selected Form".FormatWith(source ?? "Unspecified"), "Client Forms Manager"))
            {
                try
                {
                    using (new DisableActiveWindow())
                    using (new WaitCursor())
                    {
                        // The single selected form is wrapped in a list so it gets the same
                        // dependent-form expansion. All marks are still cleared afterward, even
                        // though only the selected form was opened.
                        await _itemHandler.OpenAsync(
                                GetDependentForms(_clientFormsManager.Forms, new List<IFormDescriptor> { _clientFormsManager.SelectedForm }),
                                _clientFormsManager.SelectedClient.Header);

                        _clientFormsManager.UnmarkAllCommand.Execute(source);
                    }
                }
                catch (OpenException ex)
                {
                    SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(),
                                             ex.Caption, ex.Message,
                                             SollavoDialogIcons.Warning, MessageBoxButton.OK);
                }
                catch (OperationCanceledException)
                {
                    // This is a user choice. Don't report it.
                }
            }
        }

        /// <summary>
        /// Returns the selected forms followed by the forms they list as added. A candidate matches
        /// by the file name, without extension, of its form key's table name and must be in the
        /// first selected form's year. Only one level is expanded, because the loop walks
        /// selectedForms rather than the growing list. An empty selection throws at First. Example:
        /// A (2023) lists "B"; of B.dat in 2023 and B.dat in 2022, only the 2023 form is appended,
        /// giving [A, B(2023)].
        /// </summary>
        public static IEnumerable<IFormDescriptor> GetDependentForms(
                IEnumerable<IFormDescriptor> allFormsIn,
                IEnumerable<IFormDescriptor> selectedFormsIn)
        {
            // Memoize caches each input so the source is enumerated once, however often it is
            // walked below.
            IBuffer<IFormDescriptor> allForms = allFormsIn.Memoize(), selectedForms = selectedFormsIn.Memoize(); 
            var selectedFormsList = selectedForms.ToList();
            IEnumerable<IFormDescriptor> retVal;

            // The year of the first selected form governs every match, so selected forms from
            // other years still pull in dependents from this year.
            var year = selectedForms.First().GetValue(FormDescriptor.FormMasterKey).Year;
            foreach (var sel in selectedForms)
            {
                foreach (var depForm in GetFormsAdded(sel))
                {
                    // Forms without a form key are skipped before their table name is read.
                    retVal = allForms.Where(i => i.HasValue(FormDescriptor.FormKeyKey) &&
                                                 Path.GetFileNameWithoutExtension(i.GetValue(FormDescriptor.FormKeyKey).TableName) == depForm &&
                                                 i.GetValue(FormDescriptor.FormMasterKey).Year == year &&
                                                !selectedFormsList.Contains(i));

                    // The lazy query runs here. Its Contains check excludes any form already in
                    // the list, whether it was selected or added for an earlier dependency.
                    selectedFormsList.AddRange(retVal);
                }
            }

            retVal = selectedFormsList;

            return retVal;
        }

        /// <summary>
        /// Names of the forms this form lists as added. The result is empty when the value is
        /// absent, so such a form contributes no dependents.
        /// </summary>
        private static IEnumerable<string> GetFormsAdded(IFormDescriptor form)
        {
            if (!form.HasValue(FormDescriptor.FormsAddedKey))
                return Enumerable.Empty<string>();

            return form.GetValue(FormDescriptor.FormsAddedKey);
        }
    }
}
