using System.IO;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Properties
{
    /// <summary>
    /// The packager's settings: the folders, below the folder this assembly ships in, that hold
    /// the packager plug-ins (??.*.Submission.dll) and the XSLT transforms.
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public string PluginDir
        {
            get { return Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar; }
        }

        public string SchemaDir
        {
            get { return Path.DirectorySeparatorChar + "Schemas" + Path.DirectorySeparatorChar; }
        }
    }
}
