using Sollavo.Core;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.UniformIds;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Represents a form, loaded from a file
	/// </summary>
	public class FileBasedAsyncStoredForm : IAsyncStoredForm, IIdentifiable<string>
	{
		private const int FormatVersion = 6;
		private readonly Func<string, IFormDescriptor> _formDescriptorGenerator;
		private readonly IMetadataSerializer _metadataSerializer;
		/// <summary>
		/// This is a factory, so each read opens and disposes its own ZipFile. RepairAsync swaps it
		/// for one that throws, so reads after a repair fail.
		/// </summary>
		private Func<ZipFile> _zipFile;
		private const string ZipEntryFormData = "Form.data";
		private const string ZipEntryDescriptor = "Descriptor";

		/// <summary>
		/// Instantiates a new <see cref="FileBasedAsyncStoredForm"/>
		/// </summary>
		/// <param name="id">The id of the form</param>
		/// <param name="filePath">The path of the file containing the form</param>
		/// <param name="metadataSerializer">The serializer for the form descriptors</param>
		/// <param name="formDescriptorGenerator">The callback used to generate the form descriptors</param>
		public FileBasedAsyncStoredForm(string id, string filePath, IMetadataSerializer metadataSerializer, Func<string, IFormDescriptor> formDescriptorGenerator)
		{
			Id = id;
			FilePath = filePath;
			_metadataSerializer = metadataSerializer;
			_formDescriptorGenerator = formDescriptorGenerator;
			_zipFile = () => new ZipFile(FilePath);
		}

		/// <summary>
		/// Gets the id of this form
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Gets the path of the file containing the form
		/// </summary>
		public string FilePath { get; private set; }

		private Task<IFormDescriptor> _formDescriptorTask;

		/// <summary>
		/// Loads the <see cref="IFormDescriptor"/> of this form
		/// </summary>
		/// <returns></returns>
		public Task<IFormDescriptor> LoadDescriptorAsync()
		{
			// The first call starts the load and later calls share the same task. That includes a
			// null result when there is no Descriptor entry. UpdateAsync replaces this cached
			// task.
			return _formDescriptorTask ?? (_formDescriptorTask = Task.Run(() =>
			{
				using (var file = _zipFile())
				{
					// The entry name is matched ignoring case.
					int index = file.FindEntry(ZipEntryDescriptor, true);
					if (index == -1)
						return null;

					using (var descriptorStream = file.GetInputStream(file[index]))
					{
						var descriptor = _formDescriptorGenerator(Id);
						_metadataSerializer.Deserialize(descriptorStream, descriptor);
						return descriptor;
					}
				}
			}));
		}

		/// <summary>
		/// Loads the <see cref="IFormData"/> of this form
		/// </summary>
		/// <returns></returns>
		public Task<IFormData> LoadDataAsync(IFormsetData formsetData)
		{
			return Task.Run<IFormData>(() =>
			{
				try
				{
					using (var file = _zipFile())
					{
						int formDataIndex = file.FindEntry(ZipEntryFormData, true);
						if (formDataIndex == -1)
							return null;

						using (var inputStream = file.GetInputStream(file[formDataIndex]))
						{
							var formReader = new PackedBinaryVariantReader(inputStream, ArrayCreator.Default, null);
							// The first int of the entry is the format version written by
							// UpdateAsync. It must be set on the reader before anything else is
							// read.
							formReader.FormatVersion = formReader.ReadInt();

							var metadataReader = new MetadataVariantReader(formReader);
							var namedCellReader = new NamedCellDataVariantReader(formReader, metadataReader);
							var sheetReader = new SheetDataReader(formReader, metadataReader, namedCellReader);
							var formDataReader = new FormDataReader(formReader, metadataReader, namedCellReader, sheetReader);
							var result = new FormData(formsetData, formDataReader.ReadKey());
							formDataReader.ReadItem(result);
							return result;
						}
					}
				}
				catch (ICSharpCode.SharpZipLib.Zip.ZipException exception)
				{
					throw new CorruptFormException(exception, Path.GetFileName(FilePath));
				}
				catch (EndOfStreamException exception)
				{
					throw new CorruptFormException(exception, Path.GetFileName(FilePath));
				}
			});
		}

		/// <summary>
		/// Used to update the form
		/// </summary>
		/// <param name="descriptor">The updated descriptor of the form</param>
		/// <param name="formData">The updated data of the form. If this is not specified, the stored data will not change</param>
		/// <returns></returns>
		public Task UpdateAsync(IFormDescriptor descriptor, IFormData formData = null)
		{
			return Task.Run(() =>
			{
				// The whole archive is built in memory and copied to disk only at the end, so a
				// failure while serializing leaves the existing file untouched.
				using (var stream = new MemoryStream())
				{
					// If the form data isn't specified, keep what is there or do nothing
					if (formData == null && File.Exists(FilePath))
					{
						using (var formFileStream = File.OpenRead(FilePath))
						{
							formFileStream.CopyTo(stream);
							stream.Position = 0L;
						}
					}

					// IsStreamOwner is false so disposing the ZipFile leaves the memory stream
					// open for the copy to disk below.
					using (var file = new ZipFile(stream) { IsStreamOwner = false })
					{
						if (formData != null)
						{
							using (var dataStream = new MemoryStream())
							{
								var formWriter = new PackedBinaryVariantWriter(dataStream, false, ((INavigableChild<IFormsetData, string, FormKey>)formData).Parent);
								var metadataWriter = new MetadataVariantWriter(formWriter);
								var namedCellWriter = new NamedCellDataVariantWriter(formWriter, metadataWriter, false);
								var sheetWriter = new SheetDataWriter(formWriter, metadataWriter, namedCellWriter);
								var formDataWriter = new FormDataWriter(formWriter, metadataWriter, namedCellWriter, sheetWriter);
								// This version int must come first; LoadDataAsync reads it before
								// anything else.
								formWriter.Write(FormatVersion);
								formDataWriter.WriteKey(formData.Id);
								formDataWriter.WriteItem(formData);
								file.BeginUpdate();
								file.Add(new StreamDataSource(dataStream), ZipEntryFormData);
								file.CommitUpdate();
							}
						}

						using (var descriptorStream = new MemoryStream())
						{
							_metadataSerializer.Serialize(descriptorStream, descriptor);
							file.BeginUpdate();
							file.Add(new StreamDataSource(descriptorStream), ZipEntryDescriptor);
							file.CommitUpdate();
						}
					}

					stream.Position = 0L;

					var fileStream = !File.Exists(FilePath) ? StorageUtils.CreateReadWriteFile(FilePath) : File.OpenWrite(FilePath);

					using (fileStream)
					{
						stream.CopyTo(fileStream);
						// OpenWrite does not truncate. Without SetLength, a shorter new archive
						// would leave stale bytes from the old file at its end.
						fileStream.SetLength(stream.Length);
					}
				}

				// The descriptor just written becomes the cached result, so LoadDescriptorAsync
				// does not reopen the file.
				_formDescriptorTask = Task.FromResult(descriptor);
			});
		}

		/// <summary>
		/// Used to repair the profile. Renames the profile to end with the .bad extension
		/// </summary>
		/// <remarks>
		/// Throws an exception since instances of this class should not be used after this method is called
		/// </remarks>
		/// <returns></returns>
		public Task RepairAsync()
		{
			return Task.Run(() =>
			{
				// The extension is replaced, e.g. "abc.form" becomes "abc.bad". Any earlier .bad
				// file is deleted first because File.Move fails when the target exists.
				string badFilePath = Path.ChangeExtension(FilePath, "bad");
				File.Delete(badFilePath);
				File.Move(FilePath, badFilePath);
				_zipFile = () => throw new InvalidOperationException("The ZipFile was already disposed!");
				// This is reached on every path, so the returned task always faults, even when the
				// rename succeeded.
				throw new RepairFailedException(string.Format("The profile has been renamed to '{0}.bad'.", Id));
			});
		}
	}
}
