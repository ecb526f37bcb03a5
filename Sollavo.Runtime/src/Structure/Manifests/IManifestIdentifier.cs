/*
 * Exposes a string id that identifies a manifest.
 */
namespace Sollavo.Runtime.Structure.Manifests
{
    public interface IManifestIdentifier
    {
        string Id { get; } 
    }
}
