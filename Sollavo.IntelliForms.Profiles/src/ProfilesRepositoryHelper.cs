using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Data;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using Gibraltar.Agent;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using SimpleMessageBoxButtons = Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox.SimpleMessageBoxButtons;
using SimpleMessageBoxIcon = Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox.SimpleMessageBoxIcon;

namespace Sollavo.IntelliForms.Profiles
{
    public class ProfilesRepositoryHelper
    {
        private readonly IFormRepository _formRepository;
        private readonly IMessagePresenter _messagePresenter;

        public Action ItemRepaired { get; set; }
        public Action<string> RepairFailed { get; set; }

        /// <summary>
        /// Initializes a new instance of the helper
        /// </summary>
        /// <param name="formRepository"></param>
        public ProfilesRepositoryHelper(IFormRepository formRepository, IMessagePresenter messagePresenter, Action itemRepaired = null, Action<string> repairFailed = null)
        {
            _formRepository = formRepository;
            _messagePresenter = messagePresenter;
            ItemRepaired = itemRepaired;
            RepairFailed = repairFailed;
        }

        /// <summary>
        /// Save a new profile
        /// </summary>
        /// <param name="profileDescriptor"></param>
        /// <param name="formData"></param>
        /// <param name="storedFormGenerator"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        /// <remarks>Assumes the repository is connected</remarks>
        public Task SaveNewProfileAsync(ProfileDescriptor profileDescriptor, IFormData formData,
           Func<string, Tuple<bool, IAsyncStoredForm>> storedFormGenerator, HashSet<string> ids = null)
        {
            Tuple<bool, IAsyncStoredForm> storedForm;
            //create an instance of a stored form object - and make sure the name is valid
            do
            {
                // Id is overwritten on every pass. The loop ends only when the generator's Item1
                // is true, so a generator that always rejects keeps this loop running.
                profileDescriptor.Id = GetProfileNameSuggestion(profileDescriptor, ids);
                storedForm = storedFormGenerator(profileDescriptor.Id);
            } while (!storedForm.Item1); 

            //save the data to stored form and return the task
            return storedForm.Item2.UpdateAsync(profileDescriptor, formData);
        }


        /// <summary>
        /// return a safe, non-conflicting profile name based on the profileDescriptor
        /// </summary>
        /// <param name="profileDescriptor"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetProfileNameSuggestion(IFormDescriptor profileDescriptor, HashSet<string> ids = null)
        {
            var formRepository = _formRepository;

            var suggestedProfileName = profileDescriptor.GetValue<string>(ProfileDescriptor.ProfileNameKey);
            var invalidChars = Path.GetInvalidFileNameChars();
            // Drops every character that Path.GetInvalidFileNameChars reports, so the name can be
            // used as a file name. For example, "Smith/Jones: 2" becomes "SmithJones 2". A name
            // made only of invalid characters becomes an empty string.
            suggestedProfileName = suggestedProfileName.Where(ch => !invalidChars.Contains(ch)).Aggregate(string.Empty, (current, ch) => current + ch);

            //if we didn't pass an Idset, then obtain the Ids from behind.
            var repositoryIds = ids == null ? formRepository.Items.Ids.Memoize() : null;

            //deal with conflicting profile names
            string convertedName;
            // The first candidate has no suffix. Later candidates get " (1)", " (2)" and so on,
            // for example "Smith", then "Smith (1)".
            int ctr = 0;//name suffix may be  (1), (2), etc
            // A caller-supplied set is checked with the lowercased candidate, so it must hold
            // lowercase ids. Repository ids are compared ignoring case with the invariant culture.
            bool isConflict;
            do
            {
                //add suffix
                convertedName = suggestedProfileName + (ctr != 0 ? " (" + ctr + ")" : string.Empty);
                // Incremented after building the candidate, so the suffix always follows the
                // unsuffixed attempt.
                ctr++;

                //check to see if a profile with this name exists
                isConflict = ids != null && ids.Contains(convertedName.ToLowerInvariant()) ||
                             repositoryIds != null && repositoryIds.Contains(convertedName, StringComparer.InvariantCultureIgnoreCase);
            } while (isConflict);


            //return a suggested (non-conflicting) profile name
            return convertedName;
        }


        /// <summary>
        /// Data box of profile
        /// </summary>
        public class ProfileData
        {
            public ProfileData(IFormDescriptor descriptor, IFormData formData, IDisposable @lock)
            {
                Descriptor = descriptor;
                FormData = formData;
                Lock = @lock;

                // This changes the passed FormData in place. Data from any other year is moved to
                // the product year and its Version is set to -1.
                if (FormData.MasterId.Year != ApplicationConstants.ProductYear) //If the prior year is not actively supported, set prior year forms to current year version
                {
                    FormData.MasterId.Year = ApplicationConstants.ProductYear;
                    FormData.MasterId.Version = -1;
                }
            }

            public IFormDescriptor Descriptor { get; private set; }
            public IFormData FormData { get; private set; }
            public IDisposable Lock { get; private set; }
        }

        /// <summary>
        /// Loads a profile by name
        /// </summary>
        /// <param name="context"></param>
        /// <param name="profileId"></param>
        /// <param name="formsetData"></param>
        /// <returns>The loaded profile together with its lock</returns>
        /// <rremarks>Assumes file system is available</rremarks>
        public async Task<ProfileData> LoadProfile(ISafeExecuterContext context, string profileId, IFormsetData formsetData, bool tryLock = true)
        {
            var repo = _formRepository;
            // Assumes JumpToError leaves this method. Otherwise the repository would be used while
            // disconnected.
            if (!repo.IsConnected) context.JumpToError();
            
            IDisposable profileLock = null;
            if (tryLock)
            {
                // The lock is taken before anything is read. If the profile is locked,
                // GetLockOrShowWarning shows a message and throws, so nothing is loaded.
                profileLock = await GetLockOrShowWarning(profileId);
            }

            try
            {
            var item = await repo.Items.GetItemAsync(profileId);
            // Repeats load, then repair, until a load succeeds. The loop ends only by the return
            // or by the rethrow of a failed repair. Exceptions other than CorruptFormException and
            // RepairFailedException pass straight out.
            do
            {
                try
                {
                    var descriptor = await item.LoadDescriptorAsync();
                    var formData = await item.LoadDataAsync(formsetData);

                    return new ProfileData(descriptor, formData, profileLock);
                }
                catch (CorruptFormException cfex)
                {
                    Log.Error(cfex, "Corrupt Profile", "Profile could not be loaded", "'{0}' is corrupt".FormatWith(cfex.CorruptFormName));
                }
                try
                {
                    // Reached only after a CorruptFormException was logged. A successful repair
                    // leads to another load attempt.
                    await item.RepairAsync();
                    ItemRepaired?.Invoke();
                }
                catch (RepairFailedException rfex)
                {
                    Log.Warning(rfex, "Repair Corrupted Profile", "Profile repair failed", rfex.Message);
                    RepairFailed?.Invoke(rfex.Message);
                    // Rethrown after logging and notifying, so the caller sees the repair failure.
                    throw;
                }

            } while (true);
            }
            catch
            {
                profileLock?.Dispose();
                throw;
            }
        }

        public async Task<bool> SaveNewProfile(IFormset formset, IFormData formData, 
            ProfileTypes profileType, Lazy<ISafePathExecuter> safePathExecuter, ProfileDescriptor newDescriptor)
        {
            // throwExceptionOnError is true, so failures inside the save surface as exceptions
            // rather than only as IsSuccess being false.
            var saveResult = await safePathExecuter.Value.DoAsync(context => SaveNewProfileData(formset, formData, profileType, newDescriptor),
                throwExceptionOnError: true).ConfigureAwait(true);

            return saveResult.IsSuccess;
        }

        /// <summary>
        /// Writes the formset and form data into a new profile
        /// </summary>
        /// <param name="formset"></param>
        /// <param name="formData"></param>
        /// <returns></returns>
        private async Task SaveNewProfileData(IFormset formset, IFormData formData, ProfileTypes profileType, ProfileDescriptor newDescriptor)
        {
            // A null descriptor is replaced by one with an empty name. UpdateDescriptorFromForm
            // then fills it from the formset.
            newDescriptor = newDescriptor ?? new ProfileDescriptor(string.Empty);
            ProfilesFormHelper.UpdateDescriptorFromForm(newDescriptor, formset, profileType);
            // The generator must be synchronous, so .Result blocks until the item is fetched or
            // created. Its Item1 decides whether another name is tried.
            await SaveNewProfileAsync(newDescriptor, formData, id => _formRepository.Items.GetOrCreateItemAsync(id).Result);
        }
        
        private async Task<IDisposable> GetLockOrShowWarning(string profileId)
        {
            //lock profile
            var repo = _formRepository;
            var lockAttempt = repo.TryAcquireLock(profileId, "Open");
            if (lockAttempt.IsSuccess)
            {
                // The value may be null even on success. Callers must accept a null lock, for
                // example in a using statement.
                return lockAttempt.Value; //didn't have to wait for lock, might be null now if lock couldn't be created
            }
                
            //waiting for lock 
            var awaiter = repo.Locks.FirstAsync(l => l.LockName == profileId).GetAwaiter();
            // Waits for the first lock notification for this profile, which names the user holding
            // it. It skips the await when the notification is already available.
            var lockedBy = awaiter.IsCompleted ? awaiter.GetResult() : await awaiter;

            _messagePresenter.ShowMessageBox(
                "The selected profile is currently opened by {0}.\nPlease try again after the profile is closed.".FormatWith(lockedBy.LockedBy),
                "Profile Locked", SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon.Error);

            // Always reached when the lock could not be taken at once, so the caller's operation
            // ends as cancelled after the user has been told.
            throw new TaskCanceledException("Profile Is Locked");
        }

        /// <summary>
        /// Writes the formset and form data into an existing profile
        /// </summary>
        /// <param name="context"></param>
        /// <param name="profileId"></param>
        /// <param name="profileData"></param>
        /// <param name="profileFormset"></param>
        /// <param name="profileType"></param>
        /// <param name="formData"></param>
        /// <returns></returns>
        private async Task SaveProfileData(ISafeExecuterContext context, string profileId, ProfileData profileData, IFormset profileFormset,
            ProfileTypes profileType, IFormData formData)
        {
            var repository = _formRepository;
            if (!repository.IsConnected) context.JumpToError();

            // The lock is held across the fetch and the update, and released when the block ends.
            // A null lock is allowed by using. The editor's own lock lets this through with
            // nothing to release, so the editor keeps the lock until it closes.
            using (await GetLockOrShowWarning(profileId))
            {
                var profileItem = await repository.Items.GetItemAsync(profileId);
                // The descriptor inside profileData is changed in place before it is written.
                ProfilesFormHelper.UpdateDescriptorFromForm(profileData.Descriptor, profileFormset, profileType);
                await profileItem.UpdateAsync(profileData.Descriptor, formData);
            }
        }


        public async Task<bool> SaveProfile(Lazy<ISafePathExecuter> safePathExecuter, string profileId, ProfileData profileData, ProfileViewViewModel viewModel)
        {
            var saveResult = await safePathExecuter.Value.DoAsync(context =>
                    SaveProfileData(context, profileId, profileData, viewModel.Formset, viewModel.ProfileType, viewModel.FormData),
                    throwExceptionOnError: true)
                .ConfigureAwait(true);
            return saveResult.IsSuccess;
        }
    }
}
