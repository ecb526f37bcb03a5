using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;

namespace Sollavo.IntelliForms.Infrastructure
{
  /// <summary>
  /// Checks the folders named by the preferences with the path access verifier: the selected forms
  /// folder (SelectedFormsPath), the default saved forms folder and every saved data folder
  /// (SavedFormsPath). A folder that is not set, or that cannot be created or written, fails.
  /// </summary>
  public class AccessVerifier : IAccessVerifier
  {
    private readonly IPreferenceRepository _preferences;
    private readonly IPathAccessVerifier _pathAccessVerifier;

    public AccessVerifier(IPreferenceRepository preferences, IPathAccessVerifier pathAccessVerifier)
    {
      _preferences = preferences;
      _pathAccessVerifier = pathAccessVerifier;
    }

    public bool VerifyAccessToSavedFormsPath()
    {
      return Verify(SavedFormsPath?.DefaultPath);
    }

    public IEnumerable<string> VerifyAccessToDataPaths()
    {
      var paths = SavedFormsPath?.Paths ?? Enumerable.Empty<string>();
      return paths.Where(path => !Verify(path)).ToList();
    }

    public bool VerifyAccessToSelectedFormsPath()
    {
      return Verify(_preferences.GetValue<string>(InfrastructureMetadataKeys.SelectedFormsPathKey));
    }

    private FormsSavedFormsPathSettings SavedFormsPath
    {
      get
      {
        return _preferences.HasValue(InfrastructureMetadataKeys.SavedFormsPathKey)
          ? _preferences.GetValue<FormsSavedFormsPathSettings>(InfrastructureMetadataKeys.SavedFormsPathKey)
          : null;
      }
    }

    private bool Verify(string path)
    {
      if (string.IsNullOrEmpty(path))
        return false;

      try
      {
        _pathAccessVerifier.Verify(path);
        return true;
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SecurityException ||
                                e is ArgumentException || e is NotSupportedException)
      {
        return false;
      }
    }
  }
}
