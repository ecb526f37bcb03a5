/*
 * Describes one version of a resource backed by a file URI, exposing its bytes as a read-only
 * stream and carrying a name-keyed dictionary of attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.VersionedResources
{
	public class VersionedFileResource : IVersionedResource
	{
		public VersionedFileResource()
		{
			VersionedResourceAttributes = new Dictionary<string, IVersionedResourceAttribute>();
		}

		public VersionedFileResource(string version, string filePath)
		{
			Version = version;
			// Uri needs an absolute path here; a relative path throws UriFormatException.
			Source = new Uri(filePath);

			VersionedResourceAttributes = new Dictionary<string, IVersionedResourceAttribute>();
		}

		public string Version { get; set; }
		public Uri Source { get; set; }
		public Stream GetData()
		{
			// Verify we are actually loading an underlying file reference.
			if (!Source.IsFile || !File.Exists(Source.LocalPath))
			{
				return null;
			}

			// Opens read-only while still letting others read; the caller owns the stream and must
			// dispose it.
			return File.Open(Source.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public IDictionary<string, IVersionedResourceAttribute> VersionedResourceAttributes { get; set; }
	}
}
