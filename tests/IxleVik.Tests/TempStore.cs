using System;
using System.IO;
using Xunit;

// The store's folders come from environment variables that every test changes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxleVik.Tests
{
    /// <summary>
    /// Points the per-user folders at a new temporary folder for one test. Under Mono,
    /// LocalApplicationData is $XDG_DATA_HOME (IxleVik's per-user store) and ApplicationData is
    /// $XDG_CONFIG_HOME (where PrivaNia makes its folder); both are read at each call. The
    /// all-users folder, CommonApplicationData, is /usr/share under Mono and cannot be moved, so
    /// the tests register per-user only.
    /// </summary>
    public sealed class TempStore : IDisposable
    {
        private readonly string oldData;
        private readonly string oldConfig;

        public string Root { get; }
        public string DataHome { get; }
        public string ConfigHome { get; }

        public TempStore()
        {
            Root = Path.Combine(Path.GetTempPath(), "ixlevik-tests-" + Guid.NewGuid().ToString("N"));
            DataHome = Path.Combine(Root, "data");
            ConfigHome = Path.Combine(Root, "config");
            Directory.CreateDirectory(DataHome);
            Directory.CreateDirectory(ConfigHome);

            oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        }

        /// <summary>The per-user registration folder, as the file system names it.</summary>
        public string RegistrationDir => Path.Combine(DataHome, "TelroVo", "Registration");

        public string[] RegistrationFiles()
        {
            if (!Directory.Exists(RegistrationDir))
                return new string[0];
            string[] files = Directory.GetFiles(RegistrationDir);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        /// <summary>A new folder that exists, to serve as an install root.</summary>
        public string MakeInstallDir(string name)
        {
            string dir = Path.Combine(Root, "install", name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
