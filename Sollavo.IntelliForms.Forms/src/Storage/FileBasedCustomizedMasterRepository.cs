/*
 * Keeps each customized master form as its own file in a root directory. The file name is built
 * from the form key's name and instance id with an ".ifmaster" extension. Saving writes a format
 * version, then the key, then the item, through a chain of writers layered on one
 * PackedBinaryVariantWriter. Loading reads them back in the same order, taking the version from
 * the file. Load attaches the result to a shared placeholder formset, while LoadInto attaches it
 * to the caller's formset.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.Masters.Customizations;
using Sollavo.Runtime.UniformIds;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Represents a repository of customized masters
	/// </summary>
	public class FileBasedCustomizedMasterRepository : ICustomizedMasterRepository
	{
		/// <summary>
		/// Written as the first int of every saved file. On load, the reader takes its
		/// FormatVersion from the file instead of this constant.
		/// </summary>
		private const int FormatVersion = 6;
		private readonly string _rootDirectory;

		private string GetFileName(FormKey formKey)
		{
			// For example, Name "Tax" and InstanceId 2 give "Tax.2.ifmaster" under the root.
			return Path.Combine(_rootDirectory, $"{formKey.Name}.{formKey.InstanceId}.ifmaster");
		}

		/// <summary>
		/// The formsetData argument is ignored. The writer takes the parent from the data itself.
		/// </summary>
		public void Save(IFormData data, IFormsetData formsetData)
		{
			Save(data);
		}

		public void Save(IFormData data)
		{
			string fileName = GetFileName(data.Id);
			string tempFileName = fileName + ".aux";

			// Save to a temporary file first, to avoid corrupting the master in case of a crash
			StorageUtils.CreateReadWriteFile(tempFileName).Dispose();
			using (var fileStream = File.OpenWrite(tempFileName))
			{
				// Data must implement INavigableChild<IFormsetData, string, FormKey>, or the cast
				// throws before anything is written to the file.
				var formWriter = new PackedBinaryVariantWriter(fileStream, false, ((INavigableChild<IFormsetData, string, FormKey>) data).Parent);
				var metadataWriter = new MetadataVariantWriter(formWriter);
				var namedCellWriter = new NamedCellDataVariantWriter(formWriter, metadataWriter, false);
				var sheetWriter = new SheetDataWriter(formWriter, metadataWriter, namedCellWriter);
				var formDataWriter = new FormDataWriter(formWriter, metadataWriter, namedCellWriter, sheetWriter);
				// This order of version, key, item must match the reads in TryLoadInto.
				formWriter.Write(FormatVersion);
				formDataWriter.WriteKey(data.Id);
				formDataWriter.WriteItem(data);
			}

			// The previous master is removed only after the temporary file is fully written and
			// closed. File.Delete does nothing when no earlier file exists, so a first save also
			// works.
			File.Delete(fileName);
			File.Move(tempFileName, fileName);
		}

		public IFormData Load(FormKey key)
		{
			// A missing file gives null, not an exception.
			return TryLoadInto(key, DummyFormsetData, out var formData) ? formData : null;
		}

		private bool TryLoadInto(FormKey key, IFormsetData parent, out IFormData formData)
		{
			string fileName = GetFileName(key);
			formData = null;
			if (!File.Exists(fileName))
				return false;

			using (var fileStream = File.OpenRead(fileName))
			{
				var formReader = new PackedBinaryVariantReader(fileStream, ArrayCreator.Default, null);
				// The version must be read and set before the other readers are built, since they
				// all read through formReader.
				formReader.FormatVersion = formReader.ReadInt();

				var metadataReader = new MetadataVariantReader(formReader);
				var namedCellReader = new NamedCellDataVariantReader(formReader, metadataReader);
				var sheetReader = new SheetDataReader(formReader, metadataReader, namedCellReader);
				var formDataReader = new FormDataReader(formReader, metadataReader, namedCellReader, sheetReader);
				// The key comes from the file contents, not from the requested key.
				formData = new FormData(parent, formDataReader.ReadKey());
				formDataReader.ReadItem(formData);
			}

			return true;
		}

		public bool LoadInto(FormKey key, IFormsetData parent)
		{
			// Returns false when no file exists for the key. The loaded form is dropped here.
			return TryLoadInto(key, parent, out _);
		}

		public void Delete(FormKey key)
		{
			File.Delete(GetFileName(key));
		}

		public bool Contains(FormKey key)
		{
			string fileName = GetFileName(key);
			return File.Exists(fileName);
		}

		/// <summary>
		/// The names of all customized master stored within this repository
		/// </summary>
		public IEnumerable<string> CustomizedMasterNames => new DirectoryInfo(_rootDirectory).EnumerateFiles("*.ifmaster").Select(f => f.Name.Split('.').First());

		/// <summary>
		/// One shared placeholder parent is used by every Load call across all instances.
		/// </summary>
		static readonly FormsetData DummyFormsetData = new FormsetData("Dummy Formset Data");

		/// <summary>
		/// Instantiates a new <see cref="FileBasedCustomizedMasterRepository"/>
		/// </summary>
		/// <param name="rootDirectory">The directory to deserialize the customized masters from</param>
		public FileBasedCustomizedMasterRepository(string rootDirectory)
		{
			_rootDirectory = rootDirectory;
			// Ensures the root exists, so Save and CustomizedMasterNames do not fail on a missing
			// directory.
			if (!Directory.Exists(_rootDirectory))
			{
				StorageUtils.CreateReadWriteDirectory(_rootDirectory);
			}
		}
	}
}
