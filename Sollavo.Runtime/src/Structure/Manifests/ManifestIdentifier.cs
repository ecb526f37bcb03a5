/*
 * Wraps a manifest id string as an immutable IManifestIdentifier.
 */
namespace Sollavo.Runtime.Structure.Manifests
{
	public class ManifestIdentifier : IManifestIdentifier
	{
		private readonly string _id;

		public ManifestIdentifier(string id)
		{
			_id = id;
		}

		public string Id => _id;
	}
}
