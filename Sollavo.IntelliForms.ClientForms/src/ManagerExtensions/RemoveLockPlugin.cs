/*
 * Adds a "Remove Lock for Selected Form" item under Options > Form. It calls the inherited
 * TryRemoveLock with the selected client's form repository, the selected form's year and the
 * client header. The base class is built with the message presenter, the path executer and the
 * word "client". The returned subscription keeps the command's enabled state in step with form
 * selection, and disposing it stops that.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Prism.Commands;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.Intelliforms.ClientForms.ManagerExtensions
{
    [Export("ClientFormsManager", typeof(IPlugin))]
    public class RemoveLockPlugin : BaseRemoveSelectedLock, IPlugin
    {
        [ImportingConstructor]
        public RemoveLockPlugin(Lazy<IMessagePresenter> messagePresenter, ISafePathExecuter safePathExecuter) :
                base(messagePresenter, safePathExecuter, "client")
        {
        }

        public IDisposable Initialize(IPluginHost host)
        {
            var clientFormsManagerViewModel = host.Resolve<ClientFormsManagerViewModel>();

            // Selection is re-read at execution and a null form returns quietly, so a stale
            // enabled state does nothing. The year reaches TryRemoveLock as a string.
            var removeLockCommand = new DelegateCommand<string>(async _ =>
            {
                var form = clientFormsManagerViewModel.SelectedForm;
                if (form == null)
                    return;

                var year = form.GetValue(FormDescriptor.FormMasterKey).Year.ToString();

                await TryRemoveLock(clientFormsManagerViewModel.SelectedClientFormRepository,
                                    year, clientFormsManagerViewModel.SelectedClient.Header);
            }, _ => clientFormsManagerViewModel.SelectedForm != null);


            // Registers an item with no caption or command at the Options > Form path itself, with
            // order 3, before the lock item is placed beneath that path.
            host.AddMenuItem(new PluginCommand(),
                             3, new[] { "TopMenu", "_Options", "Form" });

            host.AddMenuItem(new PluginCommand()
                             {
                                     Caption = "Remove _Lock for Selected Form",
                                     Command = removeLockCommand,
                                     CommandParameter = "Menu"
                             },
                             1, new[] { "TopMenu", "_Options", "Form", "Remove _Lock for Selected Form" });


            // Unlike the other plugins here, the returned disposable is the subscription itself,
            // so disposing it stops the re-evaluation.
            return clientFormsManagerViewModel.OnSelectedFormChanged.Subscribe(_ => removeLockCommand.RaiseCanExecuteChanged());
        }
    }
}
