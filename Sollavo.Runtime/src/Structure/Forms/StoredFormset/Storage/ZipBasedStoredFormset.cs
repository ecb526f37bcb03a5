/*
 * Keeps a formset as a zip archive in a private memory stream. The constructors copy the input and
 * open the archive on that copy. Loading reads the data entry, decrypts it, fills an IFormsetData
 * whose attachments are buffered in memory, and writes the metadata back if synchronizing changed
 * it. Save writes the metadata, the data and then the attachments into the archive, encrypting
 * when IsEncrypted, and then copies the whole archive to the output stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
	public class ZipBasedStoredFormset : StoredFormsetBase
	{
		#region Fields
		private readonly MemoryStream _internalStream = new MemoryStream();
		private ZipFile _zipFile;
		private IAttachmentProvider _attachments;
		#endregion

		#region Constructors 
		public ZipBasedStoredFormset(Stream zipStream, FormsetId id, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider)
			: base(id, dataFactory, keyProvider)
		{
			// Copies from the stream's current position; the caller's stream is not kept.
			zipStream.CopyTo(_internalStream);

			// IsStreamOwner false keeps ZipFile from closing _internalStream, which Save still
			// needs.
			_zipFile = new ZipFile(_internalStream) { IsStreamOwner = false };
		}

		public ZipBasedStoredFormset(Stream zipStream, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider)
			: this(zipStream, null, dataFactory, keyProvider)
		{
			// The Id comes from BackupId when present, otherwise from "ReturnHeader.Id". With no
			// descriptor it stays the null passed above.
			var descriptor = GetDescriptor();
			if (descriptor != null)
			{
				if (descriptor.Metadata.HasValue(StorageMetadata.BackupId))
				{
					Id = new FormsetId(descriptor.Metadata.GetValue(StorageMetadata.BackupId).AsGuid);
				}
				else
				{
					Id = new FormsetId(descriptor.Metadata.GetValue("ReturnHeader.Id").AsGuid);
				}
			}
		}

		public ZipBasedStoredFormset(IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider)
			: this(new MemoryStream(), dataFactory, keyProvider)
		{
		}
		#endregion

		#region Base class (StorageFormsetBase) Overrides 
		public override IAttachmentProvider Attachments
		{
			get
			{
				// Created lazily once and shared by loading and every save.
				if (_attachments == null)
				{
					_attachments = new ZipBasedAttachmentProvider(_zipFile, KeyProvider);
				}

				return _attachments;
			}
		}

		protected override byte[] GetMetadataBytes()
		{
			var entry = _zipFile.GetEntry(FormsetMetadataFileName);
			if (entry == null)
			{
				// Null signals that the archive has no metadata entry.
				return null;
			}

			var bytes = new byte[entry.Size];
			_zipFile.GetInputStream(entry).Read(bytes, 0, bytes.Length);

			return bytes;
		}
		#endregion

		#region Methods 
		public void Save(IFormsetData data, Stream outputStream)
		{
			// PrepareForSave runs inside SaveMetadata, so the metadata is written first.
			SaveMetadata(data);
			SaveFormset(data);
			SaveAttachments(data);

			_internalStream.Flush();
			// Rewinds the stream so the whole archive is copied, not just what follows the last
			// write.
			_internalStream.Position = 0;
			outputStream.CopyFrom(_internalStream);
		}

		#region Save helpers 
		private void SaveMetadata(IFormsetData data)
		{
			data.PrepareForSave();
			// Form versions are updated before the metadata is serialized, so the written metadata
			// includes them.
			FormsetMetadata.UpdateFormVersionsInUse(data);
			var bytes = data.MetadataValues.WriteMetadataToBuffer();

			if (IsEncrypted)
			{
				bytes = new CipherOperation(KeyProvider, true).Execute(bytes);
			}

			using (var mdStream = new MemoryStream(bytes))
			{
				// StreamDataSource reads mdStream when the update commits, so the commit must
				// happen inside the using block, before the stream is disposed.
				_zipFile.BeginUpdate();
				_zipFile.Add(new StreamDataSource(mdStream), FormsetMetadataFileName);
				_zipFile.CommitUpdate();
			}
		}

		private void SaveFormset(IFormsetData data)
		{
			byte[] buffer;
			using (var stream = new MemoryStream())
			{
				data.WriteToStream(stream, false);
				buffer = stream.GetBytes();
			}

			if (IsEncrypted)
			{
				buffer = new CipherOperation(KeyProvider, true).Execute(buffer);
			}

			using (var dataStream = new MemoryStream(buffer))
			{
				_zipFile.BeginUpdate();
				_zipFile.Add(new StreamDataSource(dataStream), FormsetDataFileName);
				_zipFile.CommitUpdate();
			}
		}

		private void SaveAttachments(IFormsetData data)
		{
			// Attachments not wrapped in a MemoryAttachmentProviderDecorator are not written by
			// this method.
			var decorator = data.Attachments as MemoryAttachmentProviderDecorator;
			if (decorator == null)
			{
				return;
			}

			// if the decorator's inner provider is of type 'AttachmentProviderAdapter'
			// then "commit to this provider" - just leave the attachments where they are and save them "in place". 
			if (decorator.Inner is AttachmentProviderAdapter)
			{
				decorator.CommitToProvider(Attachments);
			}
			else
			{
				var idsSaved = new List<Variant>();
				// Copies each attachment's data and metadata into this archive's provider,
				// creating entries as needed.
				foreach (var attachment in data.Attachments.Items)
				{
					bool wasCreated;
					var physicalAttachment = Attachments.GetOrCreateItem(attachment.Id, out wasCreated);
					var aData = attachment.ReadData();
					physicalAttachment.WriteData(aData);
					attachment.Metadata.ForEach(v => physicalAttachment.Metadata[v.Key] = v.Value);
					physicalAttachment.SaveMetadata();
					idsSaved.Add(physicalAttachment.Id);
				}

				// now instruct the attachments to be reset with the physical provider
				decorator.Reset(Attachments);
			}
		}
		#endregion
		#endregion

		protected override IFormsetData LoadItem(IFormsetDescriptor descriptor)
		{
			// The decorator holds attachment changes in memory over this archive's provider until
			// Save commits or resets them.
			var attachmentDec = new MemoryAttachmentProviderDecorator(Attachments);
			var data = DataFactory.Create(Id.ToString(), attachmentDec);
			var entry = _zipFile.GetEntry(FormsetDataFileName);
			var bytes = new byte[entry.Size];
			_zipFile.GetInputStream(entry).Read(bytes, 0, bytes.Length);
			// DecryptBytes may return null, and then the data is left unread.
			var readable = DecryptBytes(bytes);
			bytes = null;
			if (readable != null)
			{
				using (var dataStream = new MemoryStream(readable))
				{
					data.ReadFromStream(dataStream);
				}
			}

			// If the metadata has been updated, persit this to the storage file. We are using the "dirty" flag
			// to know if any "Setup Metadata" has been updated and modified the data which would require a save.
			if (MetadataSynchronizer.Synchronize(descriptor.Metadata, data))
			{
				SaveMetadata(data);
			}
		
			// Runs after any metadata write-back, so the freshly loaded data is not reported as
			// modified.
			data.ClearModified();
			return data;
		}
	}
}
