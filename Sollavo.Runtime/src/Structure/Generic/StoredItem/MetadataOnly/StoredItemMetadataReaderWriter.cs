/*
 * Reads and writes a descriptor collection as one caller-named file inside the container's
 * configuration directory. The file holds variant-serialized descriptors, passed through the
 * context's Filter on save and Unfilter on load, so both sides must use the same context settings.
 */
using System.IO;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Core.IO;
using Sollavo.Core.Identity;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{
	public class StoredItemMetadataReaderWriter
	{

		readonly IContainerContext _containerContext;
		readonly string _filename;

		public StoredItemMetadataReaderWriter(IContainerContext containerContext, string filename)
		{
			_containerContext = containerContext;
			_filename = filename;
		}

		public IItemProvider<Variant, IDescriptor<Variant>> LoadMetadata()
		{
			// Keys met while reading get a new descriptor; a missing file yields an empty
			// provider.
			var result = new DictionaryItemProvider<Variant, IDescriptor<Variant>>(key => new StoredItemDescriptor(key));

			var context = this._containerContext;
			var info = new FileInfo(Path.Combine(context.Configuration.AsString, _filename));

			if (info.Exists)
			{
				using (var ms = new MemoryStream(context.Unfilter(File.ReadAllBytes(info.FullName))))
				{
					new DescriptorVariantReader(VariantReader.Create(ms)).Read(result);
				}
			}

			return result;
		}

		public void SaveMetadata(IItemProvider<Variant, IDescriptor<Variant>> descriptors)
		{
			var context = this._containerContext;

			var directory = new DirectoryInfo(context.Configuration.AsString);
			if (directory.Exists == false)
				directory.Create();

			var path = Path.Combine(directory.FullName, _filename);
			// The whole collection is serialized into memory and filtered first, then the file is
			// replaced in one write. A missing directory is created beforehand.
			using (var ms = new MemoryStream())
			{
				new DescriptorVariantWriter(VariantWriter.Create(ms)).Write(descriptors);

				var bytes = context.Filter(ms.GetBytes());
				File.WriteAllBytes(path, bytes);
			}
		}
	}

}
