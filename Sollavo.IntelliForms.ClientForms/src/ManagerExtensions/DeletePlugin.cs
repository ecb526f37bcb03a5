/*
 * Adds three delete actions to the client forms manager: delete the selected client folder, delete
 * every marked form, and delete the selected form. Initialize resolves the shared view model and
 * path executer from the host. It then builds the three commands, whose can-execute rules read
 * that view model's selection and marks, refreshes those rules when the view model's change
 * streams fire, and registers menu, keyboard and toolbar entries. Each execute handler records a
 * usage metric, stops early when the repository is disconnected, refuses locked items, asks for
 * confirmation and then deletes, logging and reporting any failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Document;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Intelliforms.ClientForms.UI;
using Sollavo.IntelliForms.ClientForms;


namespace Sollavo.Intelliforms.ClientForms.ManagerExtensions
{
    /// <summary>
    /// Exported under the ClientFormsManager contract name as an IPlugin, so MEF composition
    /// supplies it to hosts importing that contract.
    /// </summary>
    [Export("ClientFormsManager", typeof(IPlugin))]
    // ReSharper disable once InconsistentNaming
    internal class DeletePlugin : IPlugin
    {
        #region fields
        /// <summary>
        /// Enabled only while a client is selected; deletes that client's whole folder.
        /// </summary>
        private DelegateCommand<string> _deleteSelectedFolderCommand;
        /// <summary>
        /// Enabled only while at least one form is marked.
        /// </summary>
        private DelegateCommand<string> _deleteMarkedFilesCommand;
        /// <summary>
        /// Enabled only while a form is selected.
        /// </summary>
        private DelegateCommand<string> _deleteSelectedClientFileCommand;
        /// <summary>
        /// Shared view model set in Initialize; every command rule and handler reads selection,
        /// forms and repositories from it.
        /// </summary>
        private ClientFormsManagerViewModel _clientFormsManagerViewModel;
        /// <summary>
        /// Used only by DataPathUnavailable to send the user to the error when the repository is
        /// disconnected.
        /// </summary>
        private ISafePathExecuter _safePathExecuter;

        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();


        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes this plugin instance
        /// </summary>
        /// <param name="host">The <see cref="IPluginHost"/> in which it will be used</param>
        public IDisposable Initialize(IPluginHost host)
        {
            _clientFormsManagerViewModel = host.Resolve<ClientFormsManagerViewModel>();
            _safePathExecuter = host.Resolve<ISafePathExecuter>();

            // Hook up events
            _clientFormsManagerViewModel.OnSelectedClientChanged.Subscribe(
                unit =>
                    {
                        // A client change affects both the folder command and the selected-form
                        // command, so both re-evaluate their can-execute rules.
                        _deleteSelectedClientFileCommand.RaiseCanExecuteChanged();
                        _deleteSelectedFolderCommand.RaiseCanExecuteChanged();
                    });

            // Marking or unmarking forms, and replacing the forms collection, both change whether
            // any marked form exists, so each refreshes the marked-forms command.
            _clientFormsManagerViewModel.OnMarkedFormsChanged.Subscribe(unit => _deleteMarkedFilesCommand.RaiseCanExecuteChanged());
            _clientFormsManagerViewModel.OnSelectedFormChanged.Subscribe(unit => _deleteSelectedClientFileCommand.RaiseCanExecuteChanged());
            _clientFormsManagerViewModel.OnFormsCollectionChanged.Subscribe(unit => _deleteMarkedFilesCommand.RaiseCanExecuteChanged());

            // Add command definitions
            _deleteSelectedFolderCommand = new DelegateCommand<string>(
                DeleteSelectedFolderExecute,
                _ => _clientFormsManagerViewModel.SelectedClient != null);

            // True when at least one form has its IsMarkedKey value set to true; an empty forms
            // list disables the command.
            _deleteMarkedFilesCommand = new DelegateCommand<string>(
                DeleteMarkedFilesExecute,
                _ => _clientFormsManagerViewModel.Forms.Any(i => i.GetValue<bool>(ClientFormsManagerViewModel.IsMarkedKey)));

            // Delete Selected Client Form command
            _deleteSelectedClientFileCommand = new DelegateCommand<string>(
                DeleteSelectedClientFileExecute,
                _ => _clientFormsManagerViewModel.SelectedForm != null);

            // Add Menu Items
            host.AddMenuItem(new PluginCommand { Caption = "_Delete Selected Form", Command = _deleteSelectedClientFileCommand, CommandParameter = "Menu", InputGesture = "Ctrl+Delete", ToolTip = "Delete Selected Form" }, 5, "TopMenu", "_Clients", "Form", "_Delete Selected Form");
            // Ctrl+Delete runs the same command as the menu item but passes Keyboard, so the usage
            // metric tells the two entry points apart.
            host.AddKeyBinding(
                new PluginCommand
                {
                    Command = _deleteSelectedClientFileCommand,
                    CommandParameter = "Keyboard",
                    ShortcutKey = new KeyGesture(Key.Delete, ModifierKeys.Control)
                });
            host.AddMenuItem(new PluginCommand { Caption = "De_lete Marked Forms", Command = _deleteMarkedFilesCommand, CommandParameter = "Menu" }, 6, "TopMenu", "_Clients", "Form", "De_lete Marked Forms");
            // The folder delete sits under the Client submenu, while both form deletes sit under
            // Form.
            host.AddMenuItem(new PluginCommand { Caption = "Delete _Selected Client", Command = _deleteSelectedFolderCommand, CommandParameter = "Menu" }, 3, "TopMenu", "_Clients", "Client", "Delete _Selected Client");

            // Add Toolbar Items
            var deleteClientToolbarItem = new PluginCommand
            {
                Caption = "Delete Client",
                Command = _deleteSelectedFolderCommand,
                CommandParameter = "Toolbar",
                ToolTip = "Delete Selected Client"
            };
            deleteClientToolbarItem.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Folder_delete.png");
            host.AddToolbarItem(deleteClientToolbarItem, 2, "default", "client", "Delete Client");


            var deleteFormToolbarItem = new PluginCommand
            {
                Caption = "Delete",
                Command = _deleteSelectedClientFileCommand,
                CommandParameter = "Toolbar",
                InputGesture = "Ctrl+Delete",
                ToolTip = "Delete Selected Form"
            };
            deleteFormToolbarItem.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Document_delete.png");
            host.AddToolbarItem(deleteFormToolbarItem, 5, "default", "file", "Delete");

            // Returns an empty disposable, so disposing the result releases nothing.
            return Disposable.Empty;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns false at once when the client repository is connected. Otherwise it runs a
        /// callback through the safe path executer that jumps to the error, then returns true so
        /// the caller abandons the delete before touching any data. The callback returns a
        /// completed task because DoAsync takes an asynchronous delegate.
        /// </summary>
        private async Task<bool> DataPathUnavailable()
        {
            if (_clientFormsManagerViewModel.ClientRepository.IsConnected)
            {
                return false;
            }

            await _safePathExecuter.DoAsync(ctx =>
            {
                ctx.JumpToError();
                return Task.FromResult(0);
            }, false);
            return true;
        }

        /// <summary>
        /// The source is the CommandParameter given at registration, such as Menu or Toolbar. The
        /// selection is checked again first; with no client selected the method does nothing, not
        /// even record a metric.
        /// </summary>
        private async void DeleteSelectedFolderExecute(string source)
        {
            if (_clientFormsManagerViewModel.SelectedClient != null)
            {
                // The metric scope wraps every later step, early returns included; from the
                // toolbar button the name becomes Toolbar - Delete Client, and a null source gives
                // Unspecified - Delete Client.
                using (new MenuUsageMetric($"{source ?? "Unspecified"} - Delete Client", "Client Forms Manager"))
                {
                    if (await DataPathUnavailable())
                    {
                        return;
                    }

                    // Any lock at all in the selected client's form repository blocks this delete,
                    // whereas the form deletes only look for a lock named after one year.
                    var locked = await _clientFormsManagerViewModel.SelectedClientFormRepository.Locks.Any();
                    if (locked)
                    {
                        SimpleMessageBox.Show("The client you are attempting to delete is currently open. Please close the client and try again.", "Cannot Delete Open Client", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                    }
                    else
                    {
                        var result = SimpleMessageBox.Show(
                            $"Are you sure that you want to permanently delete this folder and all of its contents?\n\n{_clientFormsManagerViewModel.SelectedClient.Header}",
                            "Delete Client Folder",
                            SimpleMessageBox.SimpleMessageBoxButtons.OkCancel, SimpleMessageBox.SimpleMessageBoxIcon.Warning, new[]
                                {
                                    new FootnoteViewModel("WARNING: Deleted client folders cannot be recovered!",
                                                          FootnoteType.AlertedText)
                                });
                        if (result == SimpleMessageBox.SimpleMessageBoxResult.OK)
                        {
                            try
                            {
                                // The folder is removed from the client repository by the client's
                                // Header, the same text shown in the confirmation.
                                await _clientFormsManagerViewModel.ClientRepository.Items.DeleteAsync(_clientFormsManagerViewModel.SelectedClient.Header);
                            }
                            catch (Exception ex)
                            {
                                // Failure is logged as a warning and reported to the user; it is
                                // not rethrown, so the handler ends normally.
                                Logger.WarnException("Could not delete folder", ex);
                                SimpleMessageBox.Show("The client you are attempting to delete was not successfully deleted.\nPlease restart the application and try again.", "Cannot Delete Client", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Has no selection guard; if nothing is marked, the dialog still opens with an empty list.
        /// </summary>
        private async void DeleteMarkedFilesExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Delete Marked Forms", "Client Forms Manager"))
            {
                if (await DataPathUnavailable())
                {
                    return;
                }

                // Each marked form's lock lookup runs concurrently through Task.WhenAll; the
                // results keep input order and are then sorted by display name. A form counts as
                // locked when a lock is named after its master key's year, so a form with master
                // year 2021 is locked by a lock named 2021. Locked forms start unselected, cannot
                // be selected, and carry Details of Locked.
                var candidates =
                    (await Task.WhenAll(
                        _clientFormsManagerViewModel.Forms.Where(i => i.GetValue(ClientFormsManagerViewModel.IsMarkedKey))
                            .Select(
                                async i =>
                                    {
                                        var masterId = i.GetValue(FormDescriptor.FormMasterKey);

                                        var locked = await _clientFormsManagerViewModel.SelectedClientFormRepository.Locks
                                            .Any(l => l.LockName == masterId.Year.ToString());

                                        return new FormToDelete(i)
                                        {
                                            CanSelect = !locked,
                                            Details = locked ? "Locked" : "",
                                            IsSelected = !locked,
                                            Year = masterId.Year,
                                            Name = i.GetValue(FormDescriptor.FormDisplayNameKey),
                                            Type = "Form"
                                        };
                                    })))
                        .OrderBy(f => f.Name).ToList();

                var footnotes = new List<FootnoteViewModel>();

                // A non-empty Details marks a locked candidate, so this note appears only if at
                // least one marked form was left unselected.
                if (candidates.Any(c => c.Details != ""))
                {
                    footnotes.Add(new FootnoteViewModel("Some marked forms cannot be deleted and have been unmarked.", FootnoteType.Information));
                }

                footnotes.Add(new FootnoteViewModel("WARNING: Deleted forms cannot be recovered!", FootnoteType.AlertedText));

                var vm = new DeleteMarkedFilesViewModel(candidates, footnotes)
                {
                    DialogTitle = "Delete Marked Forms",
                    ActionDescription = "The following marked forms will be deleted",
                    DialogContentIcon = DialogIcons.Warning,
                    ConfirmationButtonContent = "_Delete Marked Forms",
                    CancelButtonContent = "_Cancel"
                };

                // The dialog is owned by the main window and shown modally, so the code below
                // waits until the user closes it.
                var dlg = new DeleteMarkedFilesDialog(vm) { Owner = Application.Current.MainWindow };

                var result = dlg.ShowDialog();

                // ShowDialog returns a nullable bool; only an explicit true proceeds, and false or
                // null both cancel.
                if (result == true)
                {
                    // IsSelected is read after the dialog closes, so the candidates list shared
                    // with the dialog's view model decides which forms go.
                    foreach (var candidate in candidates.Where(c => c.IsSelected).Select(c => c.Item))
                    {
                        try
                        {
                            // Forms are deleted one after another by Id; a failure shows a message
                            // and the loop moves on to the next form, so several failures produce
                            // several messages.
                            await _clientFormsManagerViewModel.SelectedClientFormRepository.Items.DeleteAsync(candidate.Id);
                        }
                        catch (Exception ex)
                        {
                            Logger.WarnException("Could not delete form", ex);
                            SimpleMessageBox.Show("The form you are attempting to delete was unexpectedly unable to be deleted.\nPlease close the form, restart the application and try again.", "Cannot Delete Form", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        private async void DeleteSelectedClientFileExecute(string source)
        {
            // Both a client and a form must be selected; otherwise nothing happens and no metric
            // is recorded.
            if (_clientFormsManagerViewModel.SelectedClient != null && _clientFormsManagerViewModel.SelectedForm != null)
            {
                using (new MenuUsageMetric($"{source ?? "Unspecified"} - Delete Selected Client Form", "Client Forms Manager"))
                {
                    if (await DataPathUnavailable())
                    {
                        return;
                    }

                    // Only a lock named after the selected form's master year blocks this delete,
                    // for example a lock named 2021 for a form whose master year is 2021.
                    var locked = await _clientFormsManagerViewModel.SelectedClientFormRepository.Locks.Any(l => l.LockName == _clientFormsManagerViewModel.SelectedForm.GetValue(FormDescriptor.FormMasterKey).Year.ToString());
                    if (locked)
                    {
                        SimpleMessageBox.Show("The client from which you are attempting to delete a form from is currently open. Please close the client and try again.", "Cannot Delete Form", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                    }
                    else
                    {
                        var displayName = _clientFormsManagerViewModel.SelectedForm[FormDescriptor.FormDisplayNameKey];
                        var result = SimpleMessageBox.Show(
                            $"Are you sure that you want to permanently delete this form? \n\n{displayName}",
                            "Delete Form",
                            SimpleMessageBox.SimpleMessageBoxButtons.OkCancel, SimpleMessageBox.SimpleMessageBoxIcon.Warning, new List<FootnoteViewModel>
                                {
                                    new FootnoteViewModel("WARNING: Deleted forms cannot be recovered!",
                                                          FootnoteType.AlertedText)
                                }, helpKeyword: "Deleting Forms;F1 - Delete Form Dialog");
                        if (result == SimpleMessageBox.SimpleMessageBoxResult.OK)
                        {
                            try
                            {
                                // Deletes by the selected form's Id, read after the modal
                                // confirmation has closed.
                                await _clientFormsManagerViewModel.SelectedClientFormRepository.Items.DeleteAsync(_clientFormsManagerViewModel.SelectedForm.Id);
                            }
                            catch (Exception ex)
                            {
                                // As with the folder delete, the failure is logged and shown but
                                // not rethrown.
                                Logger.WarnException("Could not delete form", ex);
                                SimpleMessageBox.Show("The form you are attempting to delete was not successfully deleted.\nPlease restart the application and try again.", "Cannot Delete  Form", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }


        #endregion Private Methods
    }
}
