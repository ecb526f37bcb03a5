using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// Returns a manifest change monitor for a single tax year.
    /// </summary>
    public interface IManifestChangeMonitorFactory
    {
        IManifestChangeMonitor GetChangeMonitor(int year);
    }
}
