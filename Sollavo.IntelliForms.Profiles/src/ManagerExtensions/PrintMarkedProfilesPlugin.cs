/*
 * Adds a Print Marked Profiles item under the Profiles menu and a Ctrl+K key binding, which print
 * the profiles marked in the selected profile tab. Initialize must run first, because it resolves
 * the manager view model that the command and the loading code read. On execution, LoadProfiles
 * emits one success or failure result per marked descriptor. CreateProfileFormset adds each
 * success to a new formset on the dispatcher and collects the failure reasons. When the stream
 * completes, it shows a single error box listing those reasons and then completes its task, after
 * which the formset's views are printed inside the safe-path executer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Services;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.UI.Wpf.UserInput;
using TabItemViewModel = Sollavo.IntelliForms.Profiles.UI.TabItemViewModel;
using SimpleMessageBoxButtons = Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox.SimpleMessageBoxButtons;
using SimpleMessageBoxIcon = Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox.SimpleMessageBoxIcon;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class PrintMarkedProfilesPlugin : IPlugin
    {
        private readonly IIfFormsetViewModelFactory _formsetViewModelFactory;
        private readonly IFormPrinter _formPrinter;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly IMessagePresenter _messagePresenter;
        private readonly ISafePathExecuter _safePathExecuter;
        /// <summary>
        /// Assigned only in Initialize and null until then, so the command's CanExecute and Execute
        /// both depend on Initialize having run.
        /// </summary>
        private ProfilesManagerViewModel _profilesManagerViewModel;

        [ImportingConstructor]
        public PrintMarkedProfilesPlugin(IIfFormsetViewModelFactory formsetViewModelFactory, IRepositoryResolver repositoryResolver, IFormPrinter formPrinter, 
            IMessagePresenter messagePresenter, ISafePathExecuter safePathExecuter)
        {
            _formsetViewModelFactory = formsetViewModelFactory;
            _formPrinter = formPrinter;
            _repositoryResolver = repositoryResolver;
            _messagePresenter = messagePresenter;
            _safePathExecuter = safePathExecuter;
        }

        public IDisposable Initialize(IPluginHost host)
        {
            _profilesManagerViewModel = host.Resolve<ProfilesManagerViewModel>();

            // CanExecute reads MarkedItems each time it is queried, so the command is disabled
            // while nothing is marked in the selected tab.
            var printMarkedProfilesCommand = new DelegateCommand<string>(PrintMarkedProfilesExecute, _ => _profilesManagerViewModel.SelectedProfileTab.MarkedItems.Any());

            // Because the MarkedProfiles is a backing field, INotifyPropertyChange will not be raised when items are added or removed from the list.
            _profilesManagerViewModel.MarkedProfilesChanged.Subscribe(_ => printMarkedProfilesCommand.RaiseCanExecuteChanged());

            // Adds a captionless PluginCommand at TopMenu/_Profiles/Print with order 3.5, and the
            // next call places the print item one level below that path.
            host.AddMenuItem(new PluginCommand(), 3.5, "TopMenu", "_Profiles", "Print");
            host.AddMenuItem(
                new PluginCommand
                {
                    Caption = "Print Marked Pro_files",
                    Command = printMarkedProfilesCommand,
                    CommandParameter = "Menu",
                    InputGesture = "Ctrl+K"
                },
                5.5, "TopMenu", "_Profiles", "Print", "Print Marked Pro_files");

            // The same command is bound directly to Ctrl+K, and the different CommandParameter
            // lets the usage metric record whether the menu or the keyboard triggered it.
            host.AddKeyBinding(
                new PluginCommand
                {
                    Command = printMarkedProfilesCommand,
                    CommandParameter = "Keyboard",
                    ShortcutKey = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.K, System.Windows.Input.ModifierKeys.Control)
                });

            // The MarkedProfilesChanged subscription above is not part of the returned disposable.
            return System.Reactive.Disposables.Disposable.Empty;
        }

        /// <summary>
        /// The using declarations are disposed only when the method ends, so the metric, wait
        /// cursor and disabled window stay in effect until the awaited print work finishes.
        /// </summary>
        private async void PrintMarkedProfilesExecute(string source)
        {
            // A null source yields the metric name "Unspecified - Print Marked Profiles".
            using var metric = new MenuUsageMetric($"{source ?? "Unspecified"} - Print Marked Profiles", "Profiles Manager");
            using var waitCursor = new WaitCursor();
            using var __ = new DisableActiveWindow();

            await _safePathExecuter.DoAsync(async context =>
            {
                var profileFormset = await CreateProfileFormset(_profilesManagerViewModel.SelectedProfileTab.MarkedItems);
                _formPrinter.PrintForms("Marked Profiles", profileFormset.FormViews);
            });
        }

        /// <summary>
        /// Bridges the observable from LoadProfiles to a Task through a TaskCompletionSource, which
        /// completes with the formset on OnCompleted or faults on OnError.
        /// </summary>
        private Task<IIfFormsetViewModel> CreateProfileFormset(IEnumerable<IFormDescriptor> profileDescriptors)
        {
            var profileFormset = _formsetViewModelFactory.CreateFormsetViewModel(ApplicationConstants.ProductYear);
            var forms = LoadProfiles(profileDescriptors, profileFormset);
            var tcs = new TaskCompletionSource<IIfFormsetViewModel>();
            var profilesNotLoaded = new List<string>();

            // ObserveOnDispatcher moves AddForm and the message box onto the dispatcher thread, so
            // subscribing here also starts the loading work.
            forms.ObserveOnDispatcher().Subscribe(result =>
            {
                if (result.IsSuccess)
                {
                    profileFormset.Formset.AddForm(result.Value.MasterId, result.Value);
                }
                else
                {
                    profilesNotLoaded.Add(result.Reason);
                }
            }, tcs.SetException, () =>
            {
                // The task still completes with the formset when some profiles failed, so the
                // loaded ones are printed anyway. For example, a locked marked profile P1 produces
                // the message "The following profiles cannot be printed:\nP1 - Locked".
                if (profilesNotLoaded.Any())
                {
                    string errorMessage = "The following profiles cannot be printed:\n" + string.Join("\n", profilesNotLoaded);
                    _messagePresenter.ShowMessageBox(errorMessage, "Cannot Print Profiles", SimpleMessageBoxButtons.OK, SimpleMessageBoxIcon.Error);
                }

                tcs.SetResult(profileFormset);
            });

            return tcs.Task;
        }

        /// <summary>
        /// Observable.Create runs this async body on each subscription, and the token is cancelled
        /// when that subscription is disposed.
        /// </summary>
        private IObservable<Result<IFormData>> LoadProfiles(IEnumerable<IFormDescriptor> profileDescriptors, IFormsetViewModel profileFormset) => Observable.Create<Result<IFormData>>(async (observer, token) =>
        {
            try
            {
                // Waits for the first repository value published by the resolver before any
                // descriptor is handled.
                var profileRepository = await _repositoryResolver.ProfileRepository.FirstAsync();

                foreach (var descriptor in profileDescriptors)
                {
                    // A locked profile is reported as "<Id> - Locked" without its stored form
                    // being loaded.
                    if (descriptor.GetValue<bool>(TabItemViewModel.IsLockedKey))
                    {
                        observer.OnNext(new Result<IFormData>.Failure(descriptor.Id + " - Locked"));
                        continue;
                    }

                    try
                    {
                        var storedForm = await profileRepository.Items.GetItemAsync(descriptor.Id);
                        // The profile data is loaded against the new formset's Data, the same
                        // formset the result is later added to.
                        var profileData = await storedForm.LoadDataAsync(profileFormset.Formset.Data);
                        observer.OnNext(new Result<IFormData>.Success(profileData));
                    }
                    catch (CorruptFormException)
                    {
                        observer.OnNext(new Result<IFormData>.Failure(descriptor.Id + " - Corrupt"));
                    }

                    // Cancellation is checked only after each descriptor, and breaking out still
                    // reaches OnCompleted.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }

                observer.OnCompleted();
            }
            catch (Exception ex)
            {
                observer.OnError(ex);
            }
        });
    }
}
