/*
 * Stores customized form data as serialized bytes in a container, one entry per form name, and
 * reads it back into forms. Save first rebuilds form-level metadata lists naming the cells that
 * carry user links or option box overrides. It then serializes the whole form through a chain of
 * packed binary writers and writes the bytes to the entry. LoadInto reads those bytes through the
 * matching chain of readers into a form that already exists in a formset, and Load wraps that with
 * a temporary formset. Delete, Contains and CustomizedMasterNames work directly on the container
 * entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.Data.Standard;

namespace Sollavo.Runtime.Structure.Forms.Masters.Customizations {

public class CustomizedMasterRepository : ICustomizedMasterRepository {
	private readonly IContainer _container;

	public CustomizedMasterRepository(IContainer container) {
		_container = container;
	}

	public void Save(Sollavo.Runtime.Structure.Forms.Data.IFormData data) {
		Save(data, formsetData: null);
	}

	/// <summary>
	/// The metadata lists are refreshed before serializing so that the written bytes include them.
	/// The container entry is created if missing, and its data is overwritten by each save.
	/// </summary>
	public void Save(Sollavo.Runtime.Structure.Forms.Data.IFormData data, Sollavo.Runtime.Structure.Forms.Data.IFormsetData formsetData) {
		var containerKey = GetContainerKey(data.Id);
		IContainerContent content = _container.Items.GetOrCreateItem(containerKey, out var _);
		SaveOrRemoveMetadataItems(data, Sollavo.Runtime.Structure.Forms.Client.StandardRuntimeMetadata.UserLink, Sollavo.Runtime.Structure.Forms.Client.StandardRuntimeMetadata.UserLinkCellNames);
		SaveOrRemoveMetadataItems(data, Sollavo.Runtime.Structure.Forms.Client.StandardRuntimeMetadata.OptionBoxOverride);
		using (MemoryStream memoryStream = new MemoryStream()) {
			WriteToStream(memoryStream, data, formsetData);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			content.WriteData(memoryStream.GetBytes());
		}
	}

	/// <summary>
	/// Collects the ids of cells whose metadata has an entry for metadataKey1 and stores them as
	/// one list on the form's own metadata under metadataKey2, or under metadataKey1 when no second
	/// key is given. If no cell matches, the form-level entry is deleted so a stale list is not
	/// saved. For example, with cells A1 and B2 holding UserLink, the form's UserLinkCellNames
	/// becomes [A1, B2].
	/// </summary>
	private void SaveOrRemoveMetadataItems(Sollavo.Runtime.Structure.Forms.Data.IFormData data, Sollavo.Core.Metadata.MetadataKey metadataKey1, Sollavo.Core.Metadata.MetadataKey metadataKey2 = null) {
		IEnumerable<Variant> keyValues = from i in data.Cells.Items
			where i.MetadataValues != null && i.MetadataValues.GetItem(metadataKey1) != null
			select Variant.Create(i.Id);
		MetadataKey metadataKey3 = metadataKey2 ?? metadataKey1;
		if (keyValues.Any()) {
			var metadataValue = data.MetadataValues.GetOrCreateItem(metadataKey3, out var _);
			metadataValue.Value = Variant.Create(keyValues);
		}
		else {
			data.MetadataValues.Delete(metadataKey3);
		}
	}

	/// <summary>
	/// The cell, sheet and form writers share one packed variant writer and one metadata writer, so
	/// everything lands in a single stream in the order FormDataWriter emits it. Array calculations
	/// are not saved.
	/// </summary>
	private void WriteToStream(Stream stream, Sollavo.Runtime.Structure.Forms.Data.IFormData data, Sollavo.Runtime.Structure.Forms.Data.IFormsetData formsetData) {
		bool cellWriterFlag = false;
		PackedBinaryVariantWriter writer = new PackedBinaryVariantWriter(stream, saveArrayCalcs: false, formsetData);
		MetadataVariantWriter metadataWriter = new MetadataVariantWriter(writer);
		NamedCellDataVariantWriter cell = new NamedCellDataVariantWriter(writer, metadataWriter, cellWriterFlag);
		SheetDataWriter sheet = new SheetDataWriter(writer, metadataWriter, cell);
		FormDataWriter formWriter = new FormDataWriter(writer, metadataWriter, cell, sheet);
		formWriter.WriteItem(data);
	}

	/// <summary>
	/// Returns false when nothing is stored for the key; otherwise the form in parent is filled in
	/// place from the stored bytes.
	/// </summary>
	public bool LoadInto(Sollavo.Runtime.Structure.Forms.Common.FormKey key, Sollavo.Runtime.Structure.Forms.Data.IFormsetData parent) {
		IContainerContent content = GetContent(key);
		if (content == null) {
			return false;
		}
		using (MemoryStream stream = new MemoryStream(content.ReadData())) {
			return LoadFromStream(key, parent, stream);
		}
	}

	/// <summary>
	/// The reader chain is layered like the writer chain in WriteToStream, so each stored part is
	/// read by its counterpart. If parent has no form for the key, false is returned without
	/// reading the stream.
	/// </summary>
	private bool LoadFromStream(Sollavo.Runtime.Structure.Forms.Common.FormKey key, Sollavo.Runtime.Structure.Forms.Data.IFormsetData parent, Stream stream) {
		using (RuntimeBinaryReader reader = new RuntimeBinaryReader(stream)) {
			PackedBinaryVariantReader variantReader = new PackedBinaryVariantReader(reader);
			MetadataVariantReader metadataReader = new MetadataVariantReader(variantReader);
			NamedCellDataVariantReader cell = new NamedCellDataVariantReader(variantReader, metadataReader);
			SheetDataReader sheet = new SheetDataReader(variantReader, metadataReader, cell);
			FormDataReader formReader = new FormDataReader(variantReader, metadataReader, cell, sheet);
			IFormData item = parent.Forms.GetItem(key);
			if (item == null) {
				return false;
			}
			formReader.ReadItem(item);
		}
		return true;
	}

	public Sollavo.Runtime.Structure.Forms.Data.IFormData Load(Sollavo.Runtime.Structure.Forms.Common.FormKey key) {
		FormsetData formsetData = new FormsetData("Temp");
		formsetData.Forms.GetOrCreateItem(key, out var entryDidExist);
		if (!entryDidExist) {
			return null;
		}
		// When nothing is stored, null is returned rather than the new empty form.
		if (!LoadInto(key, formsetData)) {
			return null;
		}
		// LoadInto filled this instance in place, so it is fetched again from the temporary
		// formset.
		return formsetData.Forms.GetItem(key);
	}

	public void Delete(Sollavo.Runtime.Structure.Forms.Common.FormKey key) {
		var containerKey = GetContainerKey(key);
		_container.Items.Delete(containerKey);
	}

	public bool Contains(Sollavo.Runtime.Structure.Forms.Common.FormKey key) {
		return GetContent(key) != null;
	}

	/// <summary>
	/// Yields the item id text of every entry in the container; for entries written by Save this is
	/// the form name.
	/// </summary>
	public IEnumerable<string> CustomizedMasterNames {
		get {
			return from x in _container.Items.Items
				select x.Id.ItemId.AsString;
		}
	}

	private IContainerContent GetContent(Sollavo.Runtime.Structure.Forms.Common.FormKey key) {
		var containerKey = GetContainerKey(key);
		return _container.Items.GetItem(containerKey);
	}

	/// <summary>
	/// Every entry uses the same "CustomizedMasterData" group with the form name as item id, so
	/// keys that share a Name map to the same entry.
	/// </summary>
	private ContainerKey GetContainerKey(Sollavo.Runtime.Structure.Forms.Common.FormKey key) {
		return ContainerKey.Create((Variant)"CustomizedMasterData", key.Name);
	}
}
}
