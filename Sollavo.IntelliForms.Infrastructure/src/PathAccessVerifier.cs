/*
 * Checks that a data path and its optional client and profile subfolders can be created and
 * written, and detects paths on optical drives. Verify throws whatever exception the directory or
 * file calls raise, so it signals success only by returning.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IPathAccessVerifier))]
  public class PathAccessVerifier : IPathAccessVerifier
  {
    /// <summary>
    /// Shared by every instance; while it is null Verify skips that subfolder, so it must be set
    /// before Verify to include it.
    /// </summary>
    public static string? ClientsFolder;
    public static string? ProfilesFolder;

    public void Verify(string path)
    {
      VerifyFolder(path);

      if (ClientsFolder != null)
      {
        VerifyFolder(Path.Combine(path, ClientsFolder));
      }

      if (ProfilesFolder != null)
      {
        VerifyFolder(Path.Combine(path, ProfilesFolder));
      }
    }

    private static void VerifyFolder(string path)
    {
      // Putting the user name in the file name gives users who share a folder different probe
      // files.
      var tempFileName = "TestAccess" + Environment.UserName + ".tmp";

      StorageUtils.CreateReadWriteDirectory(path);
      var tempDataFilePath = Path.Combine(path, tempFileName);
      // we know there are write access rights if we CAN write to the file
      File.Delete(tempDataFilePath);
      // Dispose closes the handle at once; an open handle would make the following delete fail.
      File.Create(tempDataFilePath).Dispose();
      File.Delete(tempDataFilePath);
    }
    public bool IsCdRom(string path)
    {
      // For example, "D:\Forms" captures D, while a UNC path such as \\server\share does not match
      // and gives false.
      var rootDrive = new Regex(@"^([A-Za-z]):.*$", RegexOptions.None, Constants.RegexTimeout);

      var m = rootDrive.Match(path);
      if (!m.Success) return false;

      // Any failure in building DriveInfo or reading its type gives false.
      try
      {
        var di = new DriveInfo(m.Groups[1].Value);
        return di.DriveType == DriveType.CDRom;
      }
      catch { }
      return false;
    }
  }
}
