/*
 * Resolves the folder that holds the current user's profile data, working it out again on every
 * read of Path.
 */
using System;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure
{
  public class UserProfilesConfiguration : IUserProfilesConfiguration
  {
    private readonly IPreferenceRepository _preferences;
    private readonly PathProvider _pathProvider;

    public string Path
    {
      get
      {
        string path = _preferences.GetValue(InfrastructureMetadataKeys.UserProfilesPathKey);
        // The configured folder is used only if it exists. For example, an existing P:\Profiles
        // gives P:\Profiles\<user name>, while a missing one falls back to the path provider's
        // UserProfiles location under Data\<user name>.
        if (path != null && !path.IsNullOrEmpty() && Directory.Exists(path))
        {
          return System.IO.Path.Combine(path, Environment.UserName);
        }
        return _pathProvider.GetPath(new PathDescriptor(PathClassifications.UserProfiles, System.IO.Path.Combine("Data", Environment.UserName))).FullName;
      }
    }

    public UserProfilesConfiguration(IPreferenceRepository preferences, PathProvider pathProvider)
    {
      _preferences = preferences;
      _pathProvider = pathProvider;
    }
  }
}
