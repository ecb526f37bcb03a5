/*
 * A plain mutable name and value pair used as a resource attribute.
 */
namespace Sollavo.Runtime.VersionedResources
{
	public class VersionedResourceAttribute : IVersionedResourceAttribute
	{
		public VersionedResourceAttribute()
		{
		}

		public string Name { get; set; }

		public string Value { get; set; }
	}
}
