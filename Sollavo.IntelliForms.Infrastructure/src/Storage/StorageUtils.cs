using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Sollavo.IntelliForms.Infrastructure.Storage
{
    /// <summary>
    /// Creates the folders and files where forms, profiles and preferences are kept, so that every
    /// user of the machine can read and write them: on Windows the local Users group is given
    /// modify rights, inherited by what is later made inside a folder.
    /// </summary>
    public static class StorageUtils
    {
        /// <summary>
        /// Creates the directory and any missing parents; an existing one is kept as it is, its
        /// rights aside.
        /// </summary>
        public static void CreateReadWriteDirectory(string path)
        {
            var directory = Directory.CreateDirectory(path);
            if (OperatingSystem.IsWindows())
            {
                var security = directory.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(UsersGroup(), FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                directory.SetAccessControl(security);
            }
        }

        /// <summary>
        /// Creates (or empties) the file, its folder first when missing, and returns it opened for
        /// reading and writing; the caller disposes the stream.
        /// </summary>
        public static FileStream CreateReadWriteFile(string path)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(folder))
            {
                CreateReadWriteDirectory(folder);
            }

            var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            if (OperatingSystem.IsWindows())
            {
                var file = new FileInfo(path);
                var security = file.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(UsersGroup(), FileSystemRights.Modify, AccessControlType.Allow));
                file.SetAccessControl(security);
            }

            return stream;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private static IdentityReference UsersGroup()
        {
            return new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
        }
    }
}
