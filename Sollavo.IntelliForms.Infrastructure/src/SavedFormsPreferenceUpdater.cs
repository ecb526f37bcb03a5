/*
 * Repairs the saved-forms path preferences whenever they change, and once when preferences are
 * first loaded. Init subscribes to the preference repository. On each trigger it puts in a user
 * storage folder if there are no saved paths or no default path, resets the selected forms path
 * when it is empty or the preferences dialog is open, and adds the selected path to the stored
 * list if it is missing.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IPreferenceUpdater))]
  internal class SavedFormsPreferenceUpdater : IPreferenceUpdater
  {
    private readonly PathProvider _pathProvider;
    private readonly IPreferenceOpenedVerifier _preferenceOpenedVerifier;

    [ImportingConstructor]
    public SavedFormsPreferenceUpdater(PathProvider pathProvider, IPreferenceOpenedVerifier preferenceOpenedVerifier)
    {
      _pathProvider = pathProvider;
      _preferenceOpenedVerifier = preferenceOpenedVerifier;
    }
    public void Init(IPreferenceRepository preferenceRepository)
    {
      var ignoreChanges = false;
      // Fires on any change to SavedFormsPathKey, and on only the first PreferencesUpdated
      // notification, because FirstAsync completes after one value.
      preferenceRepository.OnChanged.Where(key => key.Equals(InfrastructureMetadataKeys.SavedFormsPathKey)).Select(key => true)
                                    .Merge(preferenceRepository.PreferencesUpdated.FirstAsync().Select(s => true))
                                    .Subscribe(r =>
                                    {
                                      // The handler itself sets SavedFormsPathKey, which raises
                                      // OnChanged again; a notification that arrives while the
                                      // handler is running returns at once instead of repeating
                                      // the repair.
                                      if (ignoreChanges) return;
                                      ignoreChanges = true;
                                      var settings = preferenceRepository.GetValue(InfrastructureMetadataKeys.SavedFormsPathKey);

                                      // For example, the default settings (no paths, empty
                                      // default) are replaced by a single entry for the user
                                      // storage folder, which also becomes the default.
                                      if (settings.Paths.IsEmpty() || string.IsNullOrWhiteSpace(settings.DefaultPath))
                                      {
                                        var path = _pathProvider.GetPath(new PathDescriptor(PathClassifications.UserStorage)).ToString();
                                        if (!Directory.Exists(path))
                                        {
                                          // The path is stored even if its folder cannot be
                                          // created, because failures here are swallowed.
                                          try
                                          {
                                            StorageUtils.CreateReadWriteDirectory(path);
                                          }
                                          catch
                                          {
                                            //ignore errors
                                          }
                                        }
                                        preferenceRepository.SetValue(InfrastructureMetadataKeys.SavedFormsPathKey, new FormsSavedFormsPathSettings(new[] {path}, path));
                                      }
                                      var repository = new DataPathRepository(preferenceRepository);
                                      var currentSelected = preferenceRepository.GetValue(InfrastructureMetadataKeys.SelectedFormsPathKey);
                                      // While the preferences dialog is open, the selection is
                                      // forced back to the repository's default even if one was
                                      // already set.
                                      if (currentSelected.IsNullOrEmpty() || _preferenceOpenedVerifier.IsPreferenceDialogOpened)
                                      {
                                        currentSelected = repository.DefaultPath;
                                        preferenceRepository.SetValue(InfrastructureMetadataKeys.SelectedFormsPathKey, currentSelected);
                                      }

                                      // The match ignores case, so a stored path that differs only
                                      // in letter case counts as present.
                                      if (!repository.Items.Any(p => p.Equals(currentSelected, StringComparison.OrdinalIgnoreCase)))
                                      {
                                        //we don't have this path so add it
                                        repository.Store(currentSelected);
                                      }
                                      ignoreChanges = false;
                                    });
    }
  }
}
