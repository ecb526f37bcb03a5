/*
 * Copies formset data into a destination: forms, sheets, named cells and metadata, plus
 * attachments when asked. The destination is either a new formset from a factory or an existing
 * formset. DuplicateFormsetContents walks the tree from the top down. At each level it hands a
 * collection to DuplicateIntoEmpty with the matching Duplicate* method as the callback, so every
 * cell value and metadata value ends up in DuplicateValue. DuplicateValue rebuilds each Variant by
 * its type through the runtime value proxy, and reuses the shared Unset, Empty and StickyEmpty
 * values. The only instance state is the array creator, which is used when cell data arrays are
 * round-tripped through the packed binary format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	public class FormsetDataDuplicator
	{
		public FormsetDataDuplicator()
			:this(ArrayCreator.Default)
		{
		}

		public FormsetDataDuplicator(IArrayCreator arrayCreator)
		{
			this._arrayCreator = arrayCreator;
		}

		readonly IArrayCreator _arrayCreator;

		/// <summary>
		/// With DuplicateFormsetID the new formset takes source.Id. Otherwise it gets an id built
		/// from a fresh Guid, so each duplicate has its own id.
		/// </summary>
		public IFormsetData DuplicateFormset(IFormsetData source, IFormsetDataFactory destination, FormsetDataDuplicaterOptions options = FormsetDataDuplicaterOptions.None)
		{
			var result = options.HasFlag(FormsetDataDuplicaterOptions.DuplicateFormsetID)
				? destination.Create(source.Id)
				: destination.Create(new FormsetId(Guid.NewGuid()).ToString());

			DuplicateFormsetContents(source, result, options);

			return result;
		}

		/// <summary>
		/// Steps run in this order: forms (unless SkipForms is set), formset metadata,
		/// formset-level cells, then attachments. Attachments are copied only when
		/// DuplicateAttachments is set and the source has an attachment collection.
		/// </summary>
		public void DuplicateFormsetContents(IFormsetData source, IFormsetData destination, FormsetDataDuplicaterOptions options = FormsetDataDuplicaterOptions.None)
		{
			if (!options.HasFlag(FormsetDataDuplicaterOptions.SkipForms))
			{
				source.Forms.DuplicateIntoEmpty(destination.Forms, DuplicateFormContents);
			}
			source.MetadataValues.DuplicateIntoEmpty(destination.MetadataValues, DuplicateMetadataValueContents);
			source.Cells.DuplicateIntoEmpty(destination.Cells, DuplicateNamedCellContents);
			if (options.HasFlag(FormsetDataDuplicaterOptions.DuplicateAttachments))
			{
				if (source.Attachments != null)
				{
					// CanDuplicateAttachment is passed here as a filter and is checked again
					// inside DuplicateAttachments. An attachment without the flag therefore gets
					// neither its data nor its metadata copied.
					source.Attachments.DuplicateIntoEmpty(destination.Attachments, DuplicateAttachments, CanDuplicateAttachment);
				}
			}
		}

		/// <summary>
		/// Returns true only when the attachment's metadata holds CanDuplicate and that value reads
		/// as true; a missing key means false. The method is virtual, so an override applies both
		/// to the filter and to the guard in DuplicateAttachments.
		/// </summary>
		public virtual bool CanDuplicateAttachment(IAttachment source)
		{
			return source.Metadata.HasValue(AttachmentMetadata.CanDuplicate)
				   && source.Metadata.GetValue(AttachmentMetadata.CanDuplicate).AsBool;
		}

		public void DuplicateAttachments(IAttachment source, IAttachment destination)
		{
			if (!CanDuplicateAttachment(source))
			{
				return;
			}
			// The bytes are copied first. The metadata then goes through
			// DuplicateMetadataValueContents, the same as every other metadata entry.
			destination.WriteData(source.ReadData());
			source.Metadata.AsItemProvider().DuplicateIntoEmpty(destination.Metadata.AsItemProvider(), DuplicateMetadataValueContents);
		}

		public void DuplicateFormContents(IFormData source, IFormData destination)
		{
			// MasterId is assigned directly rather than passed through DuplicateValue.
			destination.MasterId = source.MasterId;
			source.Sheets.DuplicateIntoEmpty(destination.Sheets, DuplicateSheetContents);
			source.Cells.DuplicateIntoEmpty(destination.Cells, DuplicateNamedCellContents);
			source.MetadataValues.DuplicateIntoEmpty(destination.MetadataValues, DuplicateMetadataValueContents);
		}

		public void DuplicateSheetContents(ISheetData source, ISheetData destination)
		{
			source.MetadataValues.DuplicateIntoEmpty(destination.MetadataValues, DuplicateMetadataValueContents);
			source.Cells.DuplicateIntoEmpty(destination.Cells, DuplicateNamedCellContents);
		}

		public void DuplicateNamedCellContents(INamedCellData source, INamedCellData destination)
		{
			// The destination cell takes the source cell's key before any value is written.
			destination.ChangeKey(source.Id);
			// Unset values are skipped, which leaves the destination's existing value in place.
			// The source's entered value is written through the destination's Value property.
			if(!source.CalculatedValue.IsUnset)
			{
				destination.CalculatedValue = DuplicateValue(source.CalculatedValue);
			}
			if(!source.EnteredValue.IsUnset)
			{
				destination.Value = DuplicateValue(source.EnteredValue);
			}
			source.MetadataValues.DuplicateIntoEmpty(destination.MetadataValues, DuplicateMetadataValueContents);

		}

		public void DuplicateMetadataValueContents(IMetadataValue source, IMetadataValue destination)
		{
			var result = DuplicateValue(source.Value);
			destination.Value = result;
		}

		public Variant DuplicateValue(Variant source)
		{
			var valueType = source.GetValueType();
			switch (valueType)
			{
				case VariantTypeInfo.Unset:
					return Variant.Unset;
				case VariantTypeInfo.Decimal:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<decimal>());
				case VariantTypeInfo.Double:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<double>());
				case VariantTypeInfo.Int32:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<Int32>());
				case VariantTypeInfo.String:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<string>());
				case VariantTypeInfo.Boolean:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<bool>());
				case VariantTypeInfo.Guid:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<Guid>());
				case VariantTypeInfo.ValueList:
					return DuplicateValueList(source.ActualValue<IEnumerable<Variant>>());
				case VariantTypeInfo.ByteArray:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<byte[]>());
				case VariantTypeInfo.DateTime:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<DateTime>());
				case VariantTypeInfo.EnhancedValue:
					return RuntimeValueProxy.Proxy.CreateValue(source.AsEnhancedValue);
				case VariantTypeInfo.Error:
					return RuntimeValueProxy.Proxy.CreateValue(source.ActualValue<CalcValueError>());
				// The variant is written to a memory stream and read back with this instance's
				// array creator. The seek back to the start is needed because writing leaves the
				// stream position at the end.
				case VariantTypeInfo.CellDataArray:
					using (var stream = new MemoryStream())
					{
						var writer = new PackedBinaryVariantWriter(stream, false, null);
						var reader = new PackedBinaryVariantReader(stream, this._arrayCreator, null);

						writer.WriteVariant(source);
						stream.Seek(0, SeekOrigin.Begin);
						return reader.ReadVariant();
					}
					// No need to clone empty objects
				case VariantTypeInfo.Empty:
					return Variant.Empty;
				case VariantTypeInfo.StickyEmpty:
					return Variant.StickyEmpty;
				case VariantTypeInfo.AppDefinedValue:
					return RuntimeValueProxy.Proxy.CreateValue(source.AsAppDefinedValue);
				// Reference and array variants throw NotImplementedException, and any unlisted
				// type throws ArgumentOutOfRangeException naming the type. Either exception stops
				// the whole duplication, after earlier items have already been written to the
				// destination.
				case VariantTypeInfo.Reference:
					throw new NotImplementedException("References not (yet?) supported");
				case VariantTypeInfo.ValueArray:
					throw new NotImplementedException("Arrays not yet supported");
				case VariantTypeInfo.ValueArrayRef:
					throw new NotImplementedException("ArrayRefs not (yet?) supported");
				default:
					throw new ArgumentOutOfRangeException("source", "{0} cannot be duplicated.".FormatWith(valueType.Name));
			}
		}

		/// <summary>
		/// Each element goes back through DuplicateValue, so nested lists are rebuilt at every
		/// depth. The Select is lazy and runs only as the sequence is enumerated.
		/// </summary>
		private Variant DuplicateValueList(IEnumerable<Variant> values)
		{
			return RuntimeValueProxy.Proxy.CreateValueFromList(values.Select(DuplicateValue));
		}

	}
}
