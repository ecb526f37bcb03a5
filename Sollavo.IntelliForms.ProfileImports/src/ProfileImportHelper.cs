/*
 * Imports profile records from outside sources and saves them as new profiles in the profile
 * repository, and checks whether an imported record matches a profile that already exists. The
 * static factories build an import repository from a folder or from a CSV file. The CSV factory
 * reports read failures in a message box and returns null. CreateProfilesAsync runs
 * ImportProfilesAsync through the safe-path executer. For each profile, ImportProfilesAsync fills
 * one form in a throwaway formset, builds a descriptor from it and saves it under a lock.
 * ProfileExists compares imported names with existing descriptors and returns "Yes" on a match,
 * otherwise an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.Core.Diagnostics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.IntelliForms.Profiles;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.Masters;
using System.Reactive.Subjects;

namespace Sollavo.IntelliForms.ProfileImports
{
    /// <summary>
    /// Only the instance members use the injected factory, resolver, executer and presenter; the
    /// static members use none of them.
    /// </summary>
    public class ProfileImportHelper
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        /// <summary>
        /// Source format of an imported record; ProfileExists switches on it, handling Dorlalia
        /// only for preparer profiles and Unknown nowhere, so those cases fall through to an empty
        /// result.
        /// </summary>
        public enum ImportTypes
        {
            [Description("Intelliforms")]
            Intelliforms,
            [Description("DORLALIA")]
            Dorlalia,
            [Description("SuperForms")]
            SuperForms,
            [Description("Unknown")]
            Unknown
        }

        private readonly IMultiYearFormsetFactory _formsetFactory;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly ISafePathExecuter _safePathExecuter;
        private readonly IMessagePresenter _messagePresenter;
        /// <summary>
        /// Guards each save in ImportProfilesAsync so the shared lowercaseIds set and the
        /// repository change one save at a time; being per instance, it also serializes saves from
        /// two imports run on the same helper.
        /// </summary>
        private readonly object _lockObj = new object();
        public ProfileImportHelper(IMultiYearFormsetFactory formsetFactory, IRepositoryResolver repositoryResolver, ISafePathExecuter safePathExecuter, IMessagePresenter messagePresenter)
        {
            _formsetFactory = formsetFactory;
            _repositoryResolver = repositoryResolver;
            _safePathExecuter = safePathExecuter;
            _messagePresenter = messagePresenter;
        }

        /// <summary>
        /// A folder source always yields a SuperForms repository; the folder path is passed on
        /// without any check here.
        /// </summary>
        public static IProfileImportRepository GetProfileImportRepositoryFromFolder(string folder)
        {
            return new SuperFormsProfileImportRepository(folder);
        }

        /// <summary>
        /// The StreamReader is disposed as soon as the constructor returns, so all reading of the
        /// file has to happen while CsvProfileImportRepository is being constructed. Failures never
        /// reach the caller: they are logged, shown to the user, and null is returned, so callers
        /// must check for null.
        /// </summary>
        public static IProfileImportRepository GetProfileImportRepositoryFromCsv(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            try
            {
                using (var reader = new StreamReader(fileInfo.FullName))
                {
                    return new CsvProfileImportRepository(reader);
                }
            }
            catch (IOException ioEx)
            {
                // Any IOException is reported to the user as the file being held open elsewhere;
                // the message box is shown while the current cursor is suspended.
                Logger.WarnException("Import profile - unable to read opened file", ioEx);
                using (new SuspendCurrentCursor())
                {
                    SimpleMessageBox.Show("The import file {0} is already open. Please close the file and try the import again.".FormatWith(fileInfo.Name), "Import Error", SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                }
                return null;
            }
            catch (Exception e)
            {
                // Every other failure, such as one thrown by the repository constructor, gets a
                // generic message and also yields null.
                Logger.WarnException("Import profile - GetProfileImportRepositoryFromCsv error ", e);
                using (new SuspendCurrentCursor())
                {
                    SimpleMessageBox.Show("The import file {0} is unable to be imported.".FormatWith(fileInfo.Name), "Import Error", SimpleMessageBox.SimpleMessageBoxButtons.Ok, SimpleMessageBox.SimpleMessageBoxIcon.Error);
                }
                return null;
            }
        }

        public async Task CreateProfilesAsync(IEnumerable<IMetadata> profiles)
        {
            // The active window stays disabled until the awaited import ends, including when it
            // throws, because the using block disposes the guard either way.
            using (new DisableActiveWindow())
            {
                // The executer's context argument is ignored; the true flag is passed straight
                // through.
                await _safePathExecuter.DoAsync(context => ImportProfilesAsync(profiles), true);
            }
        }

        /// <summary>
        /// The loop body runs on the thread pool; if no profile repository is configured, the task
        /// completes without importing anything.
        /// </summary>
        private Task ImportProfilesAsync(IEnumerable<IMetadata> profiles)
        {
            return Task.Run(async () =>
            {
                if (_repositoryResolver.ProfileRepository == null)
                    return;

                // Get repo and its lowercase ids once before we get into the loop
                IFormRepository repo = await _repositoryResolver.ProfileRepository.FirstAsync();

                var applyProfileImportToForm = new ApplyProfileImportToForm();
                var profilesHelper = new ProfilesRepositoryHelper(repo, _messagePresenter);
                // Ids are folded to lower case so they can be compared without regard to case,
                // e.g. an existing id "Smith01" is held as "smith01"; the set goes to
                // SaveNewProfileAsync together with the id callback.
                var lowercaseIds = new HashSet<string>(repo.Items.Ids.Select(pid => pid.ToLowerInvariant()));
                foreach (var profile in profiles)
                {
                    var profileType = profile.GetValue<ProfileTypes>(ProfileDescriptor.ProfileTypeKey);
                    // A new formset per profile, so field values from one imported record cannot
                    // carry over into the next.
                    var data = new FormsetData("dummy");
                    var formName = ProfilesFormHelper.GetFormName(profileType);
                    // Profile types that have no form name are skipped without any message.
                    if (formName != null)
                    {
                        bool contains;
                        // The form is created as instance 1 of that form; the out flag is not used
                        // afterwards.
                        var formData = data.Forms.GetOrCreateItem(FormKey.Create(formName, 1), out contains);
                        formData.MasterId = FormMasterId.Create(ApplicationConstants.ProductYear, formName);
                        // Massage takes no result, so it is called for its effect on profile and
                        // must run before Apply reads the profile.
                        ProfileImportMassager.Massage(profile);
                        applyProfileImportToForm.Apply(profile, formData, profileType);
                        // The descriptor is created with an empty id and then filled from the form
                        // data for this profile type.
                        var descriptor = new ProfileDescriptor(string.Empty);
                        ProfilesFormHelper.UpdateDescriptorFromForm(descriptor, data, profileType);
                        // The save is awaited synchronously with Wait() inside the lock, so
                        // profiles are saved one at a time and lowercaseIds is never changed by two
                        // saves at once.
                        lock (_lockObj)
                        {
                            // The save must finish before the next profile is processed, because
                            // the loop relies on the id set being up to date.
                            profilesHelper.SaveNewProfileAsync(descriptor, formData, id =>
                            {
                                // Runs inside the lock held by the caller and blocks on .Result,
                                // so the id callback is serialized with the loop's updates to
                                // lowercaseIds. A false Item1 means the item was not freshly created,
                                // so the cached lowercase id set no longer matches the repository
                                // and is rebuilt from repo.Items.Ids.
                                var result = repo.Items.GetOrCreateItemAsync(id).Result;
                                if (!result.Item1)
                                {
                                    // There was a create id miss, need to refresh repo items
                                    lowercaseIds.Clear();
                                    lowercaseIds.AddRange(repo.Items.Ids.Select(pid => pid.ToLowerInvariant()));
                                }
                                // The tuple goes back to SaveNewProfileAsync unchanged, whether or
                                // not the cache was rebuilt.
                                return result;
                            }, lowercaseIds).Wait();
                            // Adds the saved id so later profiles in the same batch see it,
                            // without re-reading repo.Items.Ids each time.
                            lowercaseIds.Add(descriptor.Id.ToLowerInvariant());
                        }
                    }

                }
            });
        }

        /// <summary>
        /// The same new GUID serves as the formset id and the data name; the formset is built for
        /// the current product year with no flags.
        /// </summary>
        public IFormset CreateFormset()
        {
            var id = Guid.NewGuid();
            var data = new FormsetData(id.ToString(), DefaultFormKeyComparer.Instance);
            return _formsetFactory.Create(ApplicationConstants.ProductYear, id, data, FormsetFactoryCreateFlags.None);
        }

        /// <summary>
        /// Matching uses exact, case-sensitive string Equals on the name fields, e.g. an imported
        /// "ann"/"Lee" does not match a descriptor holding "Ann"/"Lee". The result is "Yes" or an
        /// empty string, never null.
        /// </summary>
        public static String ProfileExists(IEnumerable<IFormDescriptor> descriptors, IMetadata metadata, ImportTypes importType, ProfileTypes profileType)
        {
            switch (profileType)
            {
                case ProfileTypes.Individual:
                    string firstName;
                    string lastName;
                    string firstNameSuper;
                    string lastNameSuper;
                    switch (importType)
                    {
                        case ImportTypes.Intelliforms:
                            firstName = metadata.GetValue<string>(LegacyIfIndividualProfileImportMetadata.FirstNameKey);
                            lastName = metadata.GetValue<string>(LegacyIfIndividualProfileImportMetadata.LastNameKey);
                            // A record whose first and last names are both empty never counts as a
                            // duplicate. If only one name is empty, it still matches a descriptor
                            // with that same name empty, e.g. ""/"Lee" matches a descriptor with
                            // an empty first name and last name "Lee".
                            if (firstName.Equals("") && lastName.Equals(""))
                                return String.Empty;
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.IndividualFirstNameKey).Equals(firstName) && d.GetValue<string>(ProfileDescriptor.IndividualLastNameKey).Equals(lastName)))
                                return String.Empty;
                            return "Yes";
                        case ImportTypes.SuperForms:
                            // Missing names are turned into empty strings here, so a record with
                            // no name keys at all counts as blank.
                            firstNameSuper = metadata.GetValue<string>(SuperFormsIndividualMetadata.FirstNameKey) ?? string.Empty;
                            lastNameSuper = metadata.GetValue<string>(SuperFormsIndividualMetadata.LastNameKey) ?? string.Empty;
                            if (firstNameSuper.Equals("") && lastNameSuper.Equals(""))
                                return String.Empty;
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.IndividualFirstNameKey).Equals(firstNameSuper) && d.GetValue<string>(ProfileDescriptor.IndividualLastNameKey).Equals(lastNameSuper)))
                                return String.Empty;
                            return "Yes";
                    }
                    break;
                case ProfileTypes.Business:
                    string name;
                    string busName;
                    switch (importType)
                    {
                        case ImportTypes.Intelliforms:
                            name = metadata.GetValue<string>(LegacyIfBusinessProfileImportMetadata.NameKey);
                            // Business profiles are matched on the name alone.
                            if (name == "")
                                return String.Empty;
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.BusinessNameKey).Equals(name)))
                                return String.Empty;
                            return "Yes";
                        case ImportTypes.SuperForms:
                            busName = metadata.GetValue<string>(SuperFormsBusinessMetadata.NameKey);
                            if (busName == "")
                                return String.Empty;
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.BusinessNameKey).Equals(busName)))
                                return String.Empty;
                            return "Yes";
                    }
                    break;
                case ProfileTypes.Preparer:
                    switch (importType)
                    {
                        case ImportTypes.Intelliforms:
                            var prepFName = metadata.GetValue<string>(LegacyIfPreparerProfileImportMetadata.FirstNameKey);
                            var prepLName = metadata.GetValue<string>(LegacyIfPreparerProfileImportMetadata.LastNameKey);
                            if (prepFName == "" && prepLName == "")
                                return String.Empty;
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.PreparerFirstNameKey).Equals(prepFName) && d.GetValue<string>(ProfileDescriptor.PreparerLastNameKey).Equals(prepLName)))
                                return String.Empty;
                            return "Yes";
                        case ImportTypes.Dorlalia:
                            // The Dorlalia preparer name is one string split on single spaces.
                            var preparerName = metadata.GetValue<string>(DorlaliaPreparerProfileImportMetadata.NameKey);
                            if (preparerName == string.Empty)
                                return String.Empty;
                            // The last piece becomes the last name, and the first piece becomes
                            // the first name only when there are two or more pieces. For example,
                            // "Ann Marie Lee" gives "Ann"/"Lee" with the middle piece dropped, and
                            // "Lee" gives ""/"Lee". Split always returns at least one element, so
                            // names.Any() is always true here.
                            var names = preparerName.Split(' ');
                            firstName = string.Empty;
                            lastName = string.Empty;
                            if (names.Any())
                            {
                                lastName = names.Last();
                            }
                            if (names.Count() > 1)
                            {
                                firstName = names.First();
                            }
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.PreparerFirstNameKey).Equals(firstName) && d.GetValue<string>(ProfileDescriptor.PreparerLastNameKey).Equals(lastName)))
                                return String.Empty;
                            return "Yes";
                        case ImportTypes.SuperForms:
                            // There is no blank check in this branch: both metadata names are read
                            // again for every descriptor, and a record with two empty names
                            // matches any descriptor whose preparer names are both empty.
                            if (!descriptors.Any(d => d.GetValue<string>(ProfileDescriptor.PreparerFirstNameKey).Equals(metadata.GetValue<string>(SuperFormsPreparerMetadata.FirstNameKey)) && d.GetValue<string>(ProfileDescriptor.PreparerLastNameKey).Equals(metadata.GetValue<string>(SuperFormsPreparerMetadata.LastNameKey))))
                                return String.Empty;
                            return "Yes";
                    }
                    break;
            }
            // Reached for any import type that the matching profile-type branch does not handle,
            // such as Dorlalia for individuals or Unknown for every type, and for profile types
            // with no case above.
            return String.Empty;

        }
    }
}
