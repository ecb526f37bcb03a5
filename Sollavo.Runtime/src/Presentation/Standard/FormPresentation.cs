/*
 * Holds a form's presentation data: its sheets, the default formats, a cache of cell formats
 * shared by its cells, and its watermarks and drop tables. Sheets are created on demand by name
 * through a DictionaryItemProvider that calls CreateSheet and RenameSheet. Cells get their cell
 * formats through CreateLocalCellFormat, CreateAppliedCellFormat and GetCellFormatByIndex, which
 * all go through the one cache. The default setters store the value rebuilt by the matching
 * Duplicate method rather than the instance passed in.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using System.Linq;

namespace Sollavo.Runtime.Presentation.Standard
{
	internal class FormPresentation : NavigableBase<string>, IFormPresentation
	{
		internal FormPresentation(string name)
		{
			Name = name;
			// CreateSheet is the factory for unknown names and RenameSheet handles renames.
			_sheets = new DictionaryItemProvider<string, ISheetPresentation>(CreateSheet, RenameSheet, null, null);
			_defaultTextFormat = TextFormat.DefaultFormat;
			_defaultValueFormat = ValueFormat.Default;
			_defaultRowFormat = RowFormat.Default;
			_defaultColFormat = ColFormat.Default;
		}

		public override string Id { [System.Diagnostics.DebuggerStepThrough]get { return Name; } }
		public bool Equals(IFormPresentation other) { return FormPresentationEqualityComparer.Default.Equals(this, other); }
		private ISheetPresentation CreateSheet(string name)
		{
			// The sheet number passed is the current sheet count plus one.
			return new SheetPresentation(this, _sheets.Count + 1) { Name = name };
		}

		private static void RenameSheet(ISheetPresentation sheet, string newName){sheet.Name = newName;}

		public ICellFormat GetCellFormatByIndex(int formatIndex)
		{
			return _cellFormatCache.GetFormatByIndex(formatIndex);
		}

		public ICellFormat CreateLocalCellFormat(ICellFormat format)
		{
			// Returns the cache's instance for this format, so equal formats resolve to one shared
			// object.
			return _cellFormatCache.FindOrCreate(format);
		}

		public ICellFormat AddUniqueCellFormat(ICellFormat format)
		{
			return _cellFormatCache.AddUniqueFormat(format);
		}

		public ICellFormat CreateAppliedCellFormat(ICellFormat existing, ICellFormatDelta toApply)
		{
			// The one shared helper is overwritten on each call before the cache reads it, so
			// calls must not overlap.
			_mergedFormatHelper.Set(existing, toApply);
			return _cellFormatCache.FindOrCreate(_mergedFormatHelper);
		}

		public TextFormat CreateAppliedTextFormat(TextFormat existing, TextFormatDelta toApply)
		{
			// The delta is applied to a duplicate of existing, not to existing itself.
			return DuplicateTextFormat(existing).Apply(toApply);
		}

		public ValueFormat CreateAppliedValueFormat(ValueFormatDelta other)
		{
			// There is no existing-format parameter; the result is always ValueFormat.Default with
			// the delta applied.
			return ValueFormat.Default.Apply(other);
		}

		public IEnumerable<WatermarkPresentation> Watermarks { get { return _watermarks.Values; } }

		public void AddWatermarks(IEnumerable<WatermarkPresentation> watermarks)
		{
			// Keys are compared with UniformIdEqualityComparer; a watermark for a bound item that
			// already has one replaces it.
			watermarks.ForEach(wm => _watermarks[wm.BoundItem] = wm);
		}

		public IEnumerable<DropTable> DropTables { get { return _dropTables.Values; } }

		public void AddDropTables(IEnumerable<DropTable> dropTables)
		{
			// As with watermarks, a drop table for an already known bound item replaces the
			// earlier one.
			dropTables.ForEach(dt => _dropTables[dt.BoundItem] = dt);
		}

		public TextFormat DuplicateTextFormat(TextFormat format)
		{
			// Rebuilds the format by converting it to a delta and back; the other Duplicate
			// methods do the same for their types.
			return format.ToDelta().ToTextFormat();
		}

		public ValueFormat DuplicateValueFormat(ValueFormat format)
		{
			return format.ToDelta().ToValueFormat();
		}

		public RowFormat DuplicateRowFormat(RowFormat format)
		{
			return format.ToDelta().ToRowFormat();
		}

		public ColFormat DuplicateColFormat(ColFormat format)
		{
			return format.ToDelta().ToColFormat();
		}

		public string Name { get; set; }  // xml comment missing 'Name'
		/// <summary>
		/// Always the shared CellFormat.DefaultCellFormat; there is no setter for a form-specific
		/// default cell format.
		/// </summary>
		public ICellFormat DefaultCellFormat { [System.Diagnostics.DebuggerStepThrough]get { return CellFormat.DefaultCellFormat; } }
		public ValueFormat DefaultValueFormat { [System.Diagnostics.DebuggerStepThrough]get { return _defaultValueFormat ?? ValueFormat.Default; } }
		public TextFormat DefaultTextFormat { [System.Diagnostics.DebuggerStepThrough]get { return _defaultTextFormat ?? TextFormat.DefaultFormat; } }
		public RowFormat DefaultRowFormat { [System.Diagnostics.DebuggerStepThrough]get { return _defaultRowFormat ?? RowFormat.Default; } }
		public ColFormat DefaultColFormat { [System.Diagnostics.DebuggerStepThrough]get { return _defaultColFormat ?? ColFormat.Default; } }

		public void SetDefaultTextFormat(TextFormat format)	{ _defaultTextFormat = DuplicateTextFormat(format); }
		public void SetDefaultValueFormat(ValueFormat format) { _defaultValueFormat = DuplicateValueFormat(format); }

		public void SetDefaultRowFormat(RowFormat format) { _defaultRowFormat = DuplicateRowFormat(format); }
		public void SetDefaultColFormat(ColFormat format) { _defaultColFormat = DuplicateColFormat(format); }

		public void MoveSheet(string name, int newPosition)
		{
			throw new NotImplementedException();
		}

		public int CellFormatCount { get { return _cellFormatCache.Count; } }
		public IItemProvider<string, ISheetPresentation> Sheets { [System.Diagnostics.DebuggerStepThrough]get { return _sheets; } }
		protected override UniformIdAxis GetUniformIdAxis() { return FormsetUniformIdAxis.FormPresentation; }
		public override INavigableByUniformId ParentNavigator { get { return null; } }
		public override IHasUniformId GetChild(IUniformIdSegment segment) { throw new NotImplementedException(); }

		public IMetadata Metadata
		{
			// Created on first read, so a form whose metadata is never read allocates none.
			get { return _metadata ?? (_metadata = new DictionaryMetadata()); }
		}
		
		private readonly IItemProvider<string, ISheetPresentation> _sheets;
		private ColFormat _defaultColFormat;
		private RowFormat _defaultRowFormat;
		private TextFormat _defaultTextFormat;
		private ValueFormat _defaultValueFormat;
		private IMetadata _metadata;
		private readonly Dictionary<IUniformId, WatermarkPresentation> _watermarks = new Dictionary<IUniformId, WatermarkPresentation>(UniformIdEqualityComparer.Default);
		private readonly Dictionary<IUniformId, DropTable> _dropTables = new Dictionary<IUniformId, DropTable>(UniformIdEqualityComparer.Default);
		private readonly MergedCellFormat _mergedFormatHelper = new MergedCellFormat(null, null);
		/// <summary>
		/// Gives cell formats their indexes and shared instances; CellFormatCount reports its size.
		/// </summary>
		private readonly CellFormatCache _cellFormatCache = new CellFormatCache();
	}
}
