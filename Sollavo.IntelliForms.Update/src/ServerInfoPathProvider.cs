using Sollavo.IntelliForms.Update.Interfaces;
#pragma warning disable 1591

namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// Provider to find the infoFile.
    /// </summary>
    public class ServerInfoPathProvider : IServerInfoPathProvider
    {
        /// <summary>
        /// Construct using the specified file path.
        /// </summary>
        /// <param name="path">Path to the info file.</param>
        public ServerInfoPathProvider(string path)
        {
            // The path is stored as given, with no check; a null or empty value is kept as it is.
            Path = path;
        }
        /// <summary>
        /// The path where the info file should be located.
        /// </summary>
        public string Path
        {
            get; private set;
        }
    }
}
#pragma warning restore 1591
