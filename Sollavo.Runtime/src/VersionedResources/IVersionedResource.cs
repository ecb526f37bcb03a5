/*
 * A versioned resource has a version string, a source URI, a data stream and named attributes.
 * Providers fetch resources by name, either synchronously or as a Task.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.VersionedResources
{
	public interface IVersionedResource
	{
		string Version { get; }
		Uri Source { get; }
		Stream GetData();
		IDictionary<string, IVersionedResourceAttribute> VersionedResourceAttributes { get; }
	}

	public interface IVersionedResourceAttribute
	{
		string Name { get; }
		string Value { get; set; }
	}

	public interface IVersionedResourceProvider<T> where T : IVersionedResource
	{
		T Get(string name);
		System.Threading.Tasks.Task<T> GetAsync(string name);
	}
}
