/*
 * Writes one named cell as a flags int followed by optional metadata, entered value and calculated
 * value. WriteItem first decides which parts to include, writes the flags, then writes each
 * included part in flag order so the reader can skip absent ones. Calculated values are kept when
 * saveCalcs is on, when metadata marks the cell as overridden, locked or always-save, or when the
 * value is a cell data array that has overrides or is a primary data array. For cell data arrays
 * on a PackedBinaryVariantWriter, the packed writer is told to save that array's calcs just before
 * writing it.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class NamedCellDataVariantWriter : ItemProviderVariantWriterBase<string, INamedCellData>
	{
		private readonly IIdentifiableItemWriter<MetadataKey, IMetadataValue> _metadataWriter;
		private readonly bool _saveCalcs;

		public NamedCellDataVariantWriter(IVariantWriter writer, IIdentifiableItemWriter<MetadataKey, IMetadataValue> metadataWriter, bool saveCalcs) : base(writer)
		{
			_metadataWriter = metadataWriter;
			_saveCalcs = saveCalcs;
		}

		public override void WriteKey(string key)
		{
			Writer.Write(key);
		}

		/// <summary>
		/// Checks in turn: the saveCalcs setting, an OverriddenValue entry, an IsLocked entry whose
		/// value is true, and an AlwaysSaveCalcs entry. The last is tested for presence only, so
		/// any value of it counts.
		/// </summary>
		private bool ShouldWriteCalculatedValue(INamedCellData cell)
		{
			if (_saveCalcs)
				return true;

			var metaDatas = cell.MetadataValues;

			if (metaDatas.GetItem(StandardRuntimeMetadata.OverriddenValue) != null)
				return true;

			if (metaDatas.GetItem(StandardRuntimeMetadata.IsLocked) != null 
				&& metaDatas.GetItem(StandardRuntimeMetadata.IsLocked).Value.AsBool)
				return true;

			if (metaDatas.GetItem(StandardRuntimeMetadata.AlwaysSaveCalcs) != null)
				return true;

			return false;
		}

		/// <summary>
		/// Bit values form the on-disk flags and must match what NamedCellDataVariantReader tests.
		/// </summary>
		[Flags]
		public enum CellContents
		{
			None = 0x00,
			Metadata = 0x01,
			EnteredValue = 0x02,
			CalculatedValue = 0x04,
			ArrayOverrides = 0x08,
		}

		public override void WriteItem(INamedCellData cell)
		{
			// -- write the payload...
			var cellComponents = CellContents.None;
			// Example: a cell with metadata and an entered value whose calculated value is not
			// kept writes flags 0x01 | 0x02 = 3.
			if (cell.MetadataValues.Count > 0)
				cellComponents |= CellContents.Metadata;

			if (!cell.EnteredValue.IsUnset)
				cellComponents |= CellContents.EnteredValue;

			if (ShouldWriteCalculatedValue(cell))
				cellComponents |= CellContents.CalculatedValue;
			else if (cell.CalculatedValue.IsCellDataArray())
			{
				var cdArray = cell.CalculatedValue.ActualValue<ICellDataArray>();
				if (cdArray.HasOverrides || cdArray.IsPrimaryDataArray)
					cellComponents |= CellContents.CalculatedValue;
			}

			Writer.Write((int)cellComponents);

			if ((cellComponents & CellContents.Metadata) != 0)
				_metadataWriter.Write(cell.MetadataValues);

			if ((cellComponents & CellContents.EnteredValue) != 0)
				Writer.WriteVariant(cell.EnteredValue);

			if ((cellComponents & CellContents.CalculatedValue) != 0)
			{
				// SaveNextArrayCalcs is called right before the array is written, so it applies to
				// this WriteVariant call.
				if (Writer is PackedBinaryVariantWriter pbw && cell.CalculatedValue.IsCellDataArray())
					pbw.SaveNextArrayCalcs();

				Writer.WriteVariant(cell.CalculatedValue);
			}
		}
	}
}
