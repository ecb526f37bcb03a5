/*
 * Lets the user remove another user's lock on a stored file after confirming, with all steps
 * running inside the callback given to the safe-path executer. TryRemoveLock checks that the
 * repository is connected and finds the lock by name. If there is no lock, or the lock is the
 * user's own, it shows a message and stops. Otherwise it asks Yes/No and, on Yes, asks the
 * repository to drop the lock, reporting a failure in a message box.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.Core.Document;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Forms
{
   public class BaseRemoveSelectedLock
   {

        /// <summary>
        /// Held lazily, so the presenter is created only when the first message box is shown.
        /// </summary>
        private readonly Lazy<IMessagePresenter> _messagePresenter;
        private readonly ISafePathExecuter _safePathExecuter;
        /// <summary>
        /// Inserted into the message texts; for example "form" gives "You have the selected form
        /// open."
        /// </summary>
        private readonly string _fileType;

        public BaseRemoveSelectedLock(Lazy<IMessagePresenter> messagePresenter, ISafePathExecuter safePathExecuter, string fileType)
        {
            _messagePresenter = messagePresenter;
            _safePathExecuter = safePathExecuter;
            _fileType = fileType;
        }

        public async Task TryRemoveLock(IFormRepository repository, string lockName, string fileName)
        {
            await _safePathExecuter.DoAsync(async context =>
            {
                if (!repository.IsConnected)
                {
                    context.JumpToError();
                }
                // Takes the first lock whose name equals lockName exactly; string equality is
                // case-sensitive, and null means no lock matched.
                var lockToRemove = await repository.Locks.FirstOrDefaultAsync(l => l.LockName == lockName);

                if (lockToRemove == null)
                {
                    _messagePresenter.Value.ShowMessageBox("The selected file was not locked.", "File Not Locked",
                        SimpleMessageBox.SimpleMessageBoxButtons.OK,
                        SimpleMessageBox.SimpleMessageBoxIcon.Warning);
                    return;
                }

                // A lock held by the current user is never removed here; the user must close the
                // file instead.
                if (lockToRemove.IsMyLock())
                {
                    _messagePresenter.Value.ShowMessageBox($"You have the selected {_fileType} open. Please close the {_fileType} to remove the lock.", "Remove Lock Error");
                    return;
                }

                var answer = _messagePresenter.Value.ShowMessageBox(
                    $"The {_fileType} is currently locked by user \"{lockToRemove.LockedBy}\".\nAre you sure you want to remove the lock on \"{fileName}\"?",
                    "Remove Lock",
                    SimpleMessageBox.SimpleMessageBoxButtons.YesNo,
                    SimpleMessageBox.SimpleMessageBoxIcon.Warning);

                // Only a Yes result removes the lock; any other answer leaves it in place.
                if (answer == SimpleMessageBox.SimpleMessageBoxResult.Yes)
                {
                    // The repository signals failure by returning false, which gets its own error
                    // box.
                    if (!repository.TryRemoveLock(lockName))
                        _messagePresenter.Value.ShowMessageBox("Could not remove the Lock.", "Remove Lock Error");
                }
            });
        }

   }
}
