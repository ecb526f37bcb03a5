/*
 * Adds a Delete Form command to the tax manager's top menu and form-tab context menu, and deletes
 * the active form when it runs. The handler picks one of three paths. If the view model lists
 * other new or saved forms, it deletes only the form. Otherwise it looks up the client in storage:
 * if other stored forms remain, it deletes the form and saves and closes the client; if none
 * remain, it deletes the stored client as well and closes. Each path asks the user first, and each
 * failure is logged as a warning and shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Taxes;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;


namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
    /// <summary>
    /// Exported under the "TaxManager" contract as a non-shared part, so each import gets its own
    /// instance with its own command and view model reference.
    /// </summary>
    [Export("TaxManager", typeof(IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeleteFormPlugin : IPlugin
    {
        /// <summary>
        /// Gives access to client storage; it is read only when the active form is the last one
        /// listed, to find or delete the client record.
        /// </summary>
        private readonly IRepositoryResolver _repositoryResolver;
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();
        /// <summary>
        /// Stays null until Initialize runs; the command that reads it is created in the same call,
        /// so the handler never runs before it is set.
        /// </summary>
        private TaxManagerViewModel _taxManagerViewModel;
        public DelegateCommand<string> DeleteFormCommand { get; private set; }

        [ImportingConstructor]
        public DeleteFormPlugin(IRepositoryResolver repositoryResolver)
        {
            _repositoryResolver = repositoryResolver;
        }

        public IDisposable Initialize(IPluginHost host)
        {
            // The command parameter is only a source tag, "Menu" or "Contextmenu", and is used
            // just to label the usage metric.
            DeleteFormCommand = new DelegateCommand<string>(DeleteFormExecute);
            _taxManagerViewModel = host.Resolve<TaxManagerViewModel>();
            host.AddMenuItem(new PluginCommand() { Caption = "Dele_te Form...", Command = DeleteFormCommand, CommandParameter = "Menu" }, 3, "TopMenu", "_Forms", "Forms", "Dele_te Form...");
            host.AddMenuItem(new PluginCommand(), 2, "FormTabContextMenu", "Delete");
            host.AddMenuItem(new PluginCommand() { Caption = "Delete Form", Command = DeleteFormCommand, CommandParameter = "Contextmenu" }, 1, "FormTabContextMenu", "Delete", "Delete Form");
            // The plugin holds no subscriptions of its own, so the returned value has nothing to
            // release.
            return Disposable.Empty;
        }

        /// <summary>
        /// The metric created below lives until the whole method returns, including the awaits in
        /// the last-form branch.
        /// </summary>
        private async void DeleteFormExecute(string source)
        {
            // A null source gives the label "Unspecified - Delete Form".
            using var metric = new MenuUsageMetric($"{source ?? "Unspecified"} - Delete Form", "Tax Manager");

            // With no formset or no active form tab there is nothing to delete, so the command
            // does nothing.
            if (_taxManagerViewModel.FormsetViewModel?.ActiveFormView == null)
            {
                return;
            }

            var formKey = _taxManagerViewModel.FormsetViewModel.ActiveFormView.FormKey;
            var formDisplayName = _taxManagerViewModel.FormsetViewModel.ActiveFormView.DisplayName;
            // The display name is made distinct only when the form name occurs more than once
            // across saved and new forms combined. For example, one saved and one new copy give 2,
            // so the instance id is passed to the helper along with the display name.
            var activeFormName = _taxManagerViewModel.SavedForms.Count(f => f.Name.Equals(formKey.Name)) + _taxManagerViewModel.NewForms.Count(f => f.Name.Equals(formKey.Name)) > 1 ? FormUtils.GetFormNameWithMultipleCopies(
                formDisplayName,
                _taxManagerViewModel.FormsetViewModel.ActiveFormView.FormKey.InstanceId) : formDisplayName;
            // One is subtracted for the active form: 1 new plus 1 saved gives 1, so other forms
            // exist; a lone form gives 0.
            var otherFormsExist = (_taxManagerViewModel.NewForms.Count() + _taxManagerViewModel.SavedForms.Count() - 1) > 0;

            // other forms exist to the client
            if (otherFormsExist)
            {
                var result = SimpleMessageBox.Show($"All information on this form and its associated worksheets will be deleted.\n\nAre you sure you want to delete {activeFormName}?",
                                                   "Delete Form",
                                                   SimpleMessageBoxButtons.YesNo,
                                                   SimpleMessageBoxIcon.Question);

                if (result == SimpleMessageBoxResult.Yes)
                {
                    try
                    {
                        // Forms is refreshed only after a successful delete, so that the forms
                        // list shows the removal.
                        _taxManagerViewModel.DeleteForm(formKey);
                        _taxManagerViewModel.Forms.Refresh();
                    }
                    catch (Exception ex)
                    {
                        Logger.WarnException("Could not delete form", ex);
                        SimpleMessageBox.Show("The form you are attempting to delete was not successfully deleted.", "Cannot Delete Form", SimpleMessageBoxButtons.OK, SimpleMessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                try
                {
                // Takes the current repository from the observable and waits for it; a failure
                // here is caught by the outer handler.
                var clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
                var formRepository = _taxManagerViewModel.ClientName == null ? null : await clientRepository.Items.GetItemAsync(_taxManagerViewModel.ClientName);
                // When the active form is saved it is itself one of the descriptors, so it is
                // subtracted; a new form is not stored, so any descriptor means another stored
                // form remains. A missing client in storage (or no name, a return never saved)
                // counts as no other forms.
                var moreThanOneFormOpen = formRepository != null && (_taxManagerViewModel.SavedForms.Contains(formKey) ? formRepository.Descriptors.Count() - 1 > 0 : formRepository.Descriptors.Any());

                // only one form to the client is not being hidden, ask the user if they want to delete the form/client
                if (moreThanOneFormOpen)
                {
                    // Other stored forms remain, so the client is kept: it is saved and closed
                    // rather than deleted.
                    var result = SimpleMessageBox.Show("All information on this form and its associated worksheets will be deleted.\n\nAre you sure you want to delete this form and close the client?",
                                                       "Close Client",
                                                       SimpleMessageBoxButtons.YesNo,
                                                       SimpleMessageBoxIcon.Question,
                                                       new List<FootnoteViewModel>() { new("Deleting the last open form in an open client will also close the client.", FootnoteType.Default) });

                    if (result == SimpleMessageBoxResult.Yes)
                    {
                        try
                        {
                            _taxManagerViewModel.DeleteForm(formKey);
                            // The result of SaveAndCloseClient is not used here; either way the
                            // client ends up closed.
                            await SaveAndCloseClient();
                        }
                        catch (Exception ex)
                        {
                            Logger.WarnException("Could not close client", ex);
                            SimpleMessageBox.Show("The client you are attempting to close was not successfully closed.", "Cannot Close Client", SimpleMessageBoxButtons.OK, SimpleMessageBoxIcon.Warning);
                        }
                    }
                }
                else
                {
                    // No other stored forms remain, so the client itself is removed.
                    var result = SimpleMessageBox.Show("All information on this form and its associated worksheets will be deleted.\n\nAre you sure you want to delete this form and close the client?",
                                                      "Delete Client",
                                                      SimpleMessageBoxButtons.YesNo,
                                                      SimpleMessageBoxIcon.Question,
                                                      new List<FootnoteViewModel>() { new("WARNING! Deleting the last form in a client will also delete the client.", FootnoteType.Critical) });

                    if (result == SimpleMessageBoxResult.Yes)
                    {
                        try
                        {
                            // A saved client with no record in storage cannot be deleted from
                            // storage; throwing here reaches the catch below before anything is
                            // removed.
                            if (_taxManagerViewModel.IsClientSaved && formRepository == null)
                            {
                                throw new InvalidOperationException("Client repository is unavailable for saved client");
                            }

                            //If temporary, it doesn't exist in the database
                            if (formRepository != null)
                            {
                                // The storage record is deleted before the form, so if this call
                                // fails the open client and its form are left untouched.
                                await clientRepository.Items.DeleteAsync(_taxManagerViewModel.ClientName);
                            }

                            _taxManagerViewModel.DeleteForm(formKey);
                            // ConfigureAwait(true) resumes on the captured context, where the
                            // warning box in the catch below may be shown.
                            await _taxManagerViewModel.CloseAsync(true).ConfigureAwait(true);
                        }
                        catch (Exception ex)
                        {
                            Logger.WarnException("Could not delete client", ex);
                            SimpleMessageBox.Show("The client you are attempting to delete was not successfully deleted. Please restart the application and try again.", "Cannot Delete Client", SimpleMessageBoxButtons.OK, SimpleMessageBoxIcon.Warning);
                        }
                    }
                }
                }
                catch (Exception ex)
                {
                    // Reached when looking up the client repository or the client fails; failures
                    // in the delete steps are caught by the inner handlers.
                    Logger.WarnException("Could not delete form", ex);
                    SimpleMessageBox.Show("The form you are attempting to delete was not successfully deleted.", "Cannot Delete Form", SimpleMessageBoxButtons.OK, SimpleMessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Returns true when this method closed the client itself, and false when the Closed stream
        /// fired during the save, meaning the save already closed it. UiReady is set to false here
        /// and is not restored in this method.
        /// </summary>
        private async Task<bool> SaveAndCloseClient()
        {
            _taxManagerViewModel.UiReady = false;
            var hasClosed = false;

            // The subscription is made before saving so that a close raised by the save is seen;
            // leaving the using block ends it.
            using (_taxManagerViewModel.Closed.Subscribe(s => { hasClosed = true; }))
            {
                if (_taxManagerViewModel.IsClientSaved)
                    await _taxManagerViewModel.SaveClientAsync().ConfigureAwait(true);

                if (!hasClosed)
                {
                    await _taxManagerViewModel.CloseAsync().ConfigureAwait(true);
                    return true;
                }
            }
            // Reached only when the client was closed while saving, so a second close is skipped.
            return false;
        }
    }
}
