/*
 * Stores customized form masters as binary blobs through a data accessor, one blob per form name
 * under one customized folder. Save copies per-cell metadata markers into form-level name lists,
 * serializes the form through a layered writer chain into memory and saves the bytes. Loading runs
 * the matching reader chain into a form that already exists in a formset. Load wraps this in a
 * throwaway formset, and listing, existence checks and deletion use the same accessor ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.Data.Standard;

namespace Sollavo.Runtime.Structure.Forms.Masters.Customizations
{
    public class WebBasedCustomizedMasterRepository : ICustomizedMasterRepository
    {
        private readonly IDataAccessor _accessor;
        private readonly Func<Stream, IFormsetData, PackedBinaryVariantWriter> _writerFactory;

        /// <summary>
        /// The default factory builds a PackedBinaryVariantWriter over the target stream, passing
        /// along the formset given to Save.
        /// </summary>
        public WebBasedCustomizedMasterRepository(IDataAccessor accessor) : this(accessor, (s, f) => new PackedBinaryVariantWriter(s, false, f))
        {
        }

        public WebBasedCustomizedMasterRepository(IDataAccessor accessor, Func<Stream, IFormsetData, PackedBinaryVariantWriter> writerFactory)
        {
            _writerFactory = writerFactory;
            _accessor = accessor;
        }

        public void Save(IFormData data)
        {
            Save(data, null);
        }

        public void Save(IFormData data, IFormsetData formsetData)
        {
            // Save Metadata
            SaveOrRemoveMetadataItems(data, StandardRuntimeMetadata.UserLink, StandardRuntimeMetadata.UserLinkCellNames);
            // Called without a second key, so the cell id list is stored under OptionBoxOverride
            // itself.
            SaveOrRemoveMetadataItems(data, StandardRuntimeMetadata.OptionBoxOverride);

            byte[] bytes;
            using (var writeStream = new MemoryStream())
            {
                WriteToStream(writeStream, data, formsetData);
                writeStream.Seek(0, SeekOrigin.Begin);
                bytes = writeStream.ToArray();
            }

            // The id depends only on the form name, so forms with the same name share one stored
            // blob.
            var id = GetAccessorId(data.Id.Name);
            _accessor.Save(new CustomizeMasterBinaryData(id, bytes));
        }

        private void SaveOrRemoveMetadataItems(IFormData data, MetadataKey metadataKey1, MetadataKey metadataKey2 = null)
        {
            // Collects the ids of cells carrying metadataKey1; if cells X and Z carry UserLink,
            // names becomes [X, Z] and is stored under UserLinkCellNames.
            var names = data.Cells.Items.Where(i => i.MetadataValues != null && i.MetadataValues.GetItem(metadataKey1) != null).Select(i => Variant.Create(i.Id)).ToList();

            var key = metadataKey2 ?? metadataKey1;
            // With no matching cells the form-level key is deleted, so a list from an earlier save
            // does not persist.
            if (names.Any())
            {
                bool ignored;
                data.MetadataValues.GetOrCreateItem(key, out ignored).Value = Variant.Create(names);
            }
            else
                data.MetadataValues.Delete(key);
        }

        private void WriteToStream(Stream stream, IFormData data, IFormsetData formsetData = null)
        {
            // Each writer layer gets the shared variant writer plus the lower layers it delegates
            // to; the form writer on top drives the whole write.
            var writer = _writerFactory(stream, formsetData);
            var metadataWriter = new MetadataVariantWriter(writer);
            var cellWriter = new NamedCellDataVariantWriter(writer, metadataWriter, false);
            var sheetWriter = new SheetDataWriter(writer, metadataWriter, cellWriter);
            var formWriter = new FormDataWriter(writer, metadataWriter, cellWriter, sheetWriter);

            formWriter.WriteItem(data);
        }

        public bool LoadInto(FormKey key, IFormsetData parent)
        {
            var id = GetAccessorId(key.Name);
            var bytes = _accessor.Load<CustomizeMasterBinaryData>(id);
            // A missing or empty blob reports false without touching the parent formset.
            if (bytes == null || bytes.Bytes.IsNullOrEmpty())
                return false;
            using (var reader = new MemoryStream(bytes.Bytes))
                return LoadFromStream(key, parent, reader);
        }

        /// <summary>
        /// Builds readers in the same layering as WriteToStream and fills the form already in
        /// parent, returning false if parent has no form for key.
        /// </summary>
        private bool LoadFromStream(FormKey key, IFormsetData parent, Stream stream)
        {
            using (var reader = new RuntimeBinaryReader(stream))
            {
                var variantReader = new PackedBinaryVariantReader(reader);
                var metadataReader = new MetadataVariantReader(variantReader);
                var cellReader = new NamedCellDataVariantReader(variantReader, metadataReader);
                var sheetReader = new SheetDataReader(variantReader, metadataReader, cellReader);
                var formReader = new FormDataReader(variantReader, metadataReader, cellReader, sheetReader);

                var target = parent.Forms.GetItem(key);
                if (target == null)
                    return false;
                formReader.ReadItem(target);
            }

            return true;
        }

        public IFormData Load(FormKey key)
        {
            if (!Contains(key)) return null;

            // The temporary formset only gives the new form a container to be read into.
            var throwawayFormset = new FormsetData("Temp");
            bool created;
            throwawayFormset.Forms.GetOrCreateItem(key, out created);

            // A freshly created throwaway formset should always create the item; if it already existed
            // the result is abandoned.
            if (!created)
                return null;

            LoadInto(key, throwawayFormset);
            return throwawayFormset.Forms.GetItem(key);
        }

        public void Delete(FormKey key)
        {
            var id = GetAccessorId(key.Name);
            _accessor.Delete<CustomizeMasterBinaryData>(id);
        }

        private string GetAccessorId(string formName)
        {
            // For form name Invoice this gives the folder path followed by
            // Invoice.CustomizedMasterData.
            return "{0}{1}.CustomizedMasterData".FormatWith(GetAccessorIdFolder(), formName);
        }

        private string GetAccessorIdFolder()
        {
            return "Assets/{0}/Customized/".FormatWith(2023);
        }

        public bool Contains(FormKey key)
        {
            // True when the accessor's listing for the exact blob id yields any entry.
            return _accessor.List(GetAccessorId(key.Name)).Any();
        }

        public IEnumerable<string> CustomizedMasterNames
        {
            // Keeps ids ending in .CustomizedMasterData in any letter case and strips the folder
            // and last extension, so a form named A.B still yields A.B.
            get { return _accessor.List(GetAccessorIdFolder()).Where(s => s.Id.EndsWithIgnoreCase(".CustomizedMasterData")).Select(s => Path.GetFileNameWithoutExtension(s.Id)); }
        }
    }
}
