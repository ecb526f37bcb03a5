/*
 * Adds a Profiles > Data menu item and a Ctrl+M key binding that import profiles from a CSV file
 * or a folder into the profile repository. The command asks for the source kind and loads an
 * import repository. It builds ProfileModel lists for each profile type and shows them in a dialog
 * where the user ticks rows. It then creates the ticked profiles. The import step relies on the
 * host passed to Initialize being a ProfilesManagerViewModel, because it calls CloseUpdates on
 * that stored instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.ProfileImports.Models;
using Sollavo.IntelliForms.ProfileImports.UI;
using Sollavo.IntelliForms.Profiles;
using Sollavo.Metadata;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.IntelliForms.ProfileImports.Plugins
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class ProfileImportsPlugin : IPlugin
    {
        private readonly IMultiYearFormsetFactory _formsetFactory;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly ISafePathExecuter _safePathExecuter;
        private readonly IMessagePresenter _messagePresenter;

        /// <summary>
        /// Set once in Initialize and used only after the user has confirmed profiles to import.
        /// </summary>
        private ProfilesManagerViewModel _profilesManagerVm;

        [ImportingConstructor]
        public ProfileImportsPlugin(IMultiYearFormsetFactory formsetFactory,
            IRepositoryResolver repositoryResolver,
            ISafePathExecuter safePathExecuter,
            IMessagePresenter messagePresenter)
        {
            _formsetFactory = formsetFactory;
            _repositoryResolver = repositoryResolver;
            _safePathExecuter = safePathExecuter;
            _messagePresenter = messagePresenter;
        }


        public IDisposable Initialize(IPluginHost host)
        {
            // The `as` cast leaves this null for any other host type.
            _profilesManagerVm = host as ProfilesManagerViewModel;

            // One command instance serves both the menu item and the key binding. Its parameter
            // ("Menu" or "Keyboard") only feeds the usage metric name.
            var importProfileDataExecute = new DelegateCommand<object>(ImportProfileDataExecute);

            // An empty command registered at the Data path with order 3. The import item below is
            // added under that same path with order 5.
            host.AddMenuItem(new PluginCommand(),
                3,
                "TopMenu", "_Profiles", "Data");

            host.AddMenuItem(new PluginCommand
                {
                    Caption = "I_mport Profile Data",
                    Command = importProfileDataExecute,
                    CommandParameter = "Menu",
                    InputGesture = "Ctrl+M",
                },
                5,
                "TopMenu", "_Profiles", "Data", "I_mport Profile Data");

            host.AddKeyBinding(new PluginCommand
            {
                Command = importProfileDataExecute,
                CommandParameter = "Keyboard",
                ShortcutKey = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.M, System.Windows.Input.ModifierKeys.Control)
            });


            // Nothing registered here is undone when the returned value is disposed.
            return Disposable.Empty;
        }

        private async void ImportProfileDataExecute(object source)
        {
            // The metric spans the whole import, including the awaited steps. For example, source
            // "Menu" gives "Menu - Import Profile", and a null source gives "Unspecified - Import
            // Profile".
            using (new MenuUsageMetric("{0} - Import Profile".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                // Stays null if the dialog returns with none of the three source options set, and
                // then nothing further happens.
                IProfileImportRepository repository = null;
                var viewModel = new SelectImportDialogViewModel();
                var dialog = new SelectImportDialog(viewModel);

                if (dialog.ShowDialog() != true)
                {
                    return;
                }

                // Every branch that assigns the repository also sets a concrete type, so Unknown
                // never reaches DisplayProfileDataAsync.
                var type = ProfileImportHelper.ImportTypes.Unknown;

                // Both the Intelliforms and Dorlalia sources are CSV files. The import type only tells
                // ProfileExists how to match rows.
                if (viewModel.IsIntelliforms || viewModel.IsDorlalia)
                {
                    if (viewModel.IsIntelliforms)
                    {
                        type = ProfileImportHelper.ImportTypes.Intelliforms;
                    }
                    else if (viewModel.IsDorlalia)
                    {
                        type = ProfileImportHelper.ImportTypes.Dorlalia;
                    }

                    // The interpolated filter evaluates to "CSV Files (*.CSV)|*.CSV|All Files
                    // (*.*)|*.*".
                    var file = new OpenFileDialog
                    {
                        Title = "Select Profile File to Import",
                        DefaultExt = ".CSV",
                        Filter = $"CSV Files (*{".CSV"})|*{".CSV"}|All Files (*.*)|*.*"
                    };

                    if (file.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    using (new WaitCursor())
                    {
                        repository = ProfileImportHelper.GetProfileImportRepositoryFromCsv(file.FileName);
                    }
                }
                else if (viewModel.IsSuperForm)
                {
                    var folder = new FolderBrowserDialog
                    {
                        Description = "Select folder with profiles to import",
                        ShowNewFolderButton = false
                    };

                    if (folder.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    // For a folder source the type is set only after a folder has been chosen.
                    type = ProfileImportHelper.ImportTypes.SuperForms;

                    using (new WaitCursor())
                    {
                        repository = ProfileImportHelper.GetProfileImportRepositoryFromFolder(folder.SelectedPath);
                    }
                }

                if (repository != null)
                {
                    // An empty repository shows the warning. A null repository ends silently.
                    if (repository.Rows.Any())
                    {
                        // The result is a deferred Where/Concat chain over the dialog's items.
                        // Memoizing it stops Any and Select from re-running that chain.
                        var profileModels = (await DisplayProfileDataAsync(repository.Rows, repository.Columns, type)).Memoize();

                        // Empty when the import dialog was cancelled or no row was ticked. In that
                        // case updates are not closed and nothing is created.
                        if (profileModels.Any())
                        {
                            using (new WaitCursor())
                            {
                                // Order matters here: pending updates are closed first, then
                                // profiles are created, then the profile repository is refreshed
                                // so the new profiles appear.
                                await _profilesManagerVm.CloseUpdates();

                                var importHelper = new ProfileImportHelper(_formsetFactory, _repositoryResolver, _safePathExecuter, _messagePresenter);

                                await importHelper.CreateProfilesAsync(profileModels.Select(pm => pm.ProfileData));

                                await _repositoryResolver.UpdateProfileRepository();
                            }
                        }
                    }
                    else
                    {
                        SimpleMessageBox.Show("There are no valid profiles to import.", "No Profiles To Import", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
                    }
                }
            }
        }

        private async Task<IEnumerable<ProfileModel>> DisplayProfileDataAsync(IEnumerable<IMetadata> rowsIn, Dictionary<ProfileTypes, IEnumerable<MetadataKey>> cols, ProfileImportHelper.ImportTypes importType)
        {
            var dialogVm = new ProfileImportDialogViewModel();
            // Memoized because the rows are enumerated four times, once per profile type.
            var rows = rowsIn.Memoize();

            // Each call separately awaits the first value of the profile repository observable.
            dialogVm.IndividualProfileItems = await GetProfileModels(rows, ProfileTypes.Individual, importType);
            dialogVm.BusinessProfileItems = await GetProfileModels(rows, ProfileTypes.Business, importType);
            dialogVm.PreparerProfileItems = await GetProfileModels(rows, ProfileTypes.Preparer, importType);
            dialogVm.ProfileItems = await GetProfileModels(rows, ProfileTypes.IndividualOrBusiness, importType);

            dialogVm.IndividualColumns = GetColumns(cols, ProfileTypes.Individual).ToList();
            dialogVm.BusinessColumns = GetColumns(cols, ProfileTypes.Business).ToList();
            dialogVm.PreparerColumns = GetColumns(cols, ProfileTypes.Preparer).ToList();
            dialogVm.IndividualOrBusinessColumns = GetColumns(cols, ProfileTypes.IndividualOrBusiness).ToList();

            var importDialog = new ProfileImportDialog(dialogVm);

            if (importDialog.ShowDialog() != true)
            {
                return Enumerable.Empty<ProfileModel>();
            }

            // Only rows whose checkbox flag for that grid is set are kept.
            var individualProfiles = dialogVm.IndividualProfileItems.Where(i => i.IsIndividual).Select(i => i);
            var businessProfiles = dialogVm.BusinessProfileItems.Where(b => b.IsBusiness).Select(b => b);
            var preparerProfiles = dialogVm.PreparerProfileItems.Where(p => p.IsPreparer).Select(p => p);
            // Rows in the combined grid still carry IndividualOrBusiness as their type.
            // SetProfileType rewrites it from the flag the user chose.
            var bothProfiles = dialogVm.ProfileItems.Where(bi => bi.IsBusiness || bi.IsIndividual).Select(bi => bi);

            var combinedProfiles = SetProfileType(bothProfiles.ToList());

            // The first three sequences stay deferred and read the checkbox flags when the caller
            // enumerates them, which happens after the dialog has closed.
            var output = individualProfiles.Concat(businessProfiles).Concat(preparerProfiles).Concat(combinedProfiles);

            return output;
        }

        private async Task<IEnumerable<ProfileModel>> GetProfileModels(IEnumerable<IMetadata> rows, ProfileTypes type, ProfileImportHelper.ImportTypes importType)
        {
            // Descriptors of existing profiles are memoized because ProfileExists scans them once
            // per row.
            var profileRepository = await _repositoryResolver.ProfileRepository.FirstAsync();
            var descriptors = profileRepository.Descriptors.Memoize();
            switch (type)
            {
                case ProfileTypes.Individual:
                    // Keeps rows whose profile-type value equals Individual and forces IsBusiness
                    // off. Valid rows are pre-ticked unless ProfileExists returned "Yes", so an
                    // already existing profile starts unticked. Invalid rows keep whatever flags
                    // the ProfileModel constructor set.
                    var individualProfiles = rows.Where(r => r[ProfileDescriptor.ProfileTypeKey].Equals(ProfileTypes.Individual)).Select(r => new { r, profileExists = ProfileImportHelper.ProfileExists(descriptors, r, importType, type) }).Select(a => new ProfileModel(a.r, a.profileExists) { IsBusiness = false }).ToList();
                    foreach (var profile in individualProfiles.Where(profile => profile.IsValid))
                    {
                        profile.IsIndividual = !profile.ProfileExists.Equals("Yes");
                    }
                    return individualProfiles;

                case ProfileTypes.Business:
                    // Same as the individual case, but IsIndividual is forced off and valid new
                    // rows are pre-ticked as business.
                    var businessProfiles = rows.Where(r => r[ProfileDescriptor.ProfileTypeKey].Equals(ProfileTypes.Business)).Select(r => new { r, profileExists = ProfileImportHelper.ProfileExists(descriptors, r, importType, type) }).Select(a => new ProfileModel(a.r, a.profileExists) { IsIndividual = false }).ToList();
                    foreach (var profile in businessProfiles.Where(profile => profile.IsValid))
                    {
                        profile.IsBusiness = !profile.ProfileExists.Equals("Yes");
                    }
                    return businessProfiles;

                case ProfileTypes.Preparer:
                    // Preparer rows have both the individual and business flags cleared. Valid
                    // rows that do not already exist are pre-ticked as preparer.
                    var preparerProfiles = rows.Where(r => r[ProfileDescriptor.ProfileTypeKey].Equals(ProfileTypes.Preparer)).Select(r => new { r, profileExists = ProfileImportHelper.ProfileExists(descriptors, r, importType, type) }).Select(a => new ProfileModel(a.r, a.profileExists) { IsBusiness = false, IsIndividual = false }).ToList();
                    foreach (var profile in preparerProfiles.Where(profile => profile.IsValid))
                    {
                        profile.IsPreparer = !profile.ProfileExists.Equals("Yes");
                    }
                    return preparerProfiles;

                case ProfileTypes.IndividualOrBusiness:
                    // These rows are not checked against existing profiles. The existence text is
                    // empty and all three flags start cleared, so the user must pick individual or
                    // business.
                    return rows.Where(r => r[ProfileDescriptor.ProfileTypeKey].Equals(ProfileTypes.IndividualOrBusiness)).Select(row => new ProfileModel(row, String.Empty) { IsBusiness = false, IsIndividual = false, IsPreparer = false }).ToList();

                default:
                    return Enumerable.Empty<ProfileModel>();
            }
        }

        private IEnumerable<MetadataKey> GetColumns(Dictionary<ProfileTypes, IEnumerable<MetadataKey>> dictionary, ProfileTypes type)
        {
            // A type missing from the dictionary yields no columns. Null keys are dropped, and
            // columns whose import info has a negative Rank are hidden.
            var columns =
                     (dictionary.ContainsKey(type) ? dictionary[type] : Enumerable.Empty<MetadataKey>())
                     .WhereNotNull()
                     .Select(c => new Tuple<MetadataKey, IProfileImportInfo>(c, MetadataImportHelper.GetProfileImportInfo(c)))
                     .Where(p => p.Item2.Rank >= 0)
                    .Memoize();
            // When no column has a rank above zero, the source order is kept unchanged.
            if (!columns.Any(p => p.Item2.Rank > 0))
            {
                return columns.Select(p => p.Item1);
            }

            // OrderBy is a stable sort, so columns with equal ranks keep their source order. For
            // example, a(2), b(0), c(1) become b, c, a.
            return columns.OrderBy(o => o.Item2.Rank).Select(p => p.Item1);
        }

        /// <summary>
        /// Mutates each profile's data in place and returns the same list. If both flags are set,
        /// Individual wins. If neither is set, the type is left unchanged.
        /// </summary>
        private IEnumerable<ProfileModel> SetProfileType(IList<ProfileModel> profiles)
        {
            foreach (var profile in profiles)
            {
                if (profile.IsIndividual)
                {
                    profile.ProfileData[ProfileDescriptor.ProfileTypeKey] = ProfileTypes.Individual;
                }
                else if (profile.IsBusiness)
                {
                    profile.ProfileData[ProfileDescriptor.ProfileTypeKey] = ProfileTypes.Business;
                }
            }
            return profiles;
        }
    }
}
