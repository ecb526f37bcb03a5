/*
 * Reads and writes print-alignment adjustments stored on form cells. A page name picks a
 * property-to-cell-name map from PrintAlignmentValueExtractorConstants, and the cell name is
 * resolved through the form's named references to cached cells. Values live in each cell's
 * OverrideRowColSize metadata and fall back to the cell's own value when absent. Spacing
 * properties are exposed as percentages of the cell values, and the other properties as absolute
 * values.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollavo.Runtime.Controls.UI
{
    public class PrintAlignmentValueExtractor : IPrintAlignmentValueExtractor
    {
        private readonly IForm _form;
        /// <summary>
        /// Keyed by named-reference cell name and never cleared: the first resolution for a name,
        /// empty arrays included, is reused for this object's lifetime.
        /// </summary>
        private readonly Dictionary<string, ICell[]> _cachedCells;
        /// <summary>
        /// Sheet name for each cached cell name, kept so cache hits can still report it.
        /// </summary>
        private readonly Dictionary<string, string> _cachedSheetNames;
        public PrintAlignmentValueExtractor(IForm form)
        {
            _form = form;
            _cachedCells = new Dictionary<string, ICell[]>();
            _cachedSheetNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// TopMargin takes column 1 of the referenced cell's row, and LeftMargin takes row 1 of its
        /// column. Spacing properties take every cell of a range reference except the first, and
        /// any other property takes the referenced cell itself. A reference of the wrong kind, an
        /// unknown name or an unresolvable sheet yields an empty array.
        /// </summary>
        private ICell[] GetCells(string cellName, string propertyName, out string sheetName)
        {
            sheetName = null;
            var reference = _form.GetNamedReference(cellName);
            if (reference is null)
                return new ICell[0];

            ISheet search;
            var rangeReference = reference.IndirectReference as IMatrixRangeReference;
            var cellReference = reference.IndirectReference as IMatrixCellReference;

            if (!_form.Formset.TryResolveSheet(reference.IndirectReference, out search))
                return new ICell[0];

            // Set as soon as the sheet resolves, even if the switch below then finds no cell.
            sheetName = search.Name;
            switch (propertyName)
            {
                case PrintAlignmentValueExtractorConstants.TopMarginPropertyName:
                    if (!(cellReference is null))
                        return new[] { search.Cell(cellReference.Position.WithColumn(1)) };
                    break;

                case PrintAlignmentValueExtractorConstants.LeftMarginPropertyName:
                    if (!(cellReference is null))
                        return new[] { search.Cell(cellReference.Position.WithRow(1)) };
                    break;

                case PrintAlignmentValueExtractorConstants.RowSpacingPropertyName:
                case PrintAlignmentValueExtractorConstants.ColumnSpacingPropertyName:
                    if (!(rangeReference is null))
                        return rangeReference.Range.Cells.Skip(1).Select(pos => search.Cell(pos)).ToArray();
                    break;

                default:
                    if (!(cellReference is null))
                        return new[] { search.Cell(cellReference.Position) };
                    break;
            }

            return new ICell[0];
        }

        private ICell[] GetCellsAndCache(IDictionary<string, string> cellMappings, string propertyName, out string sheetName)
        {
            sheetName = null;
            if (!cellMappings.TryGetValue(propertyName, out var cellName))
                return new ICell[0];

            if (_cachedCells.TryGetValue(cellName, out var cells))
            {
                _cachedSheetNames.TryGetValue(cellName, out sheetName);
                return cells;
            }

            cells = GetCells(cellName, propertyName, out sheetName);
            _cachedCells[cellName] = cells;
            _cachedSheetNames[cellName] = sheetName;
            return cells;
        }

        private double? GetValue(IDictionary<string, string> cellMappings, string propertyName, out string sheetName)
        {
            // Only the first cell is read; for spacing this is the range's second cell, because
            // GetCells skips the first.
            var cell = GetCellsAndCache(cellMappings, propertyName, out sheetName).FirstOrDefault();
            if (cell is null)
                return null;

            // Spacing is reported as the override taken as a percentage of the cell value: a value
            // of 20 with an override of 25 gives 25 / 20 * 100 = 125. With no override the result
            // is 100.
            if (propertyName == PrintAlignmentValueExtractorConstants.RowSpacingPropertyName ||
                propertyName == PrintAlignmentValueExtractorConstants.ColumnSpacingPropertyName)
                return cell.Metadata.HasValue(StandardRuntimeMetadata.OverrideRowColSize) ?
                    cell.Metadata.GetValue(StandardRuntimeMetadata.OverrideRowColSize).AsDouble / cell.Value.AsDouble * 100d :
                    100d;

            return cell.Metadata.HasValue(StandardRuntimeMetadata.OverrideRowColSize) ?
                cell.Metadata.GetValue(StandardRuntimeMetadata.OverrideRowColSize).AsDouble :
                cell.Value.AsDouble;
        }

        private double? GetValue(IDictionary<string, string> cellMappings, string propertyName)
        {
            return GetValue(cellMappings, propertyName, out _);
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name, so a property named
        /// like a constant can call GetValue(page) directly. An unknown page returns null.
        /// </summary>
        public double? GetValue(string page, [CallerMemberName] string? propertyName = null)
        {
            if (propertyName is null ||
                !PrintAlignmentValueExtractorConstants.FormCellMappings.TryGetValue(page, out var cellMappings))
                return null;

            return GetValue(cellMappings, propertyName);
        }

        private IEnumerable<ICell> GetSectionCells(IDictionary<string, string> cellMappings)
        {
            return GetCellsAndCache(cellMappings, PrintAlignmentValueExtractorConstants.SectionSpacerPropertyName, out _)
                .Concat(GetCellsAndCache(cellMappings, PrintAlignmentValueExtractorConstants.SectionSpacer1PropertyName, out _))
                .Concat(GetCellsAndCache(cellMappings, PrintAlignmentValueExtractorConstants.SectionSpacer2PropertyName, out _));
        }

        /// <summary>
        /// Deleting the override makes the cell's own value effective again; for RowSpacing the
        /// section spacer cells keep their overrides.
        /// </summary>
        public void ResetValue(string page, string propertyName)
        {
            if (propertyName is null ||
                !PrintAlignmentValueExtractorConstants.FormCellMappings.TryGetValue(page, out var cellMappings))
                return;

            var cells = GetCellsAndCache(cellMappings, propertyName, out _);
            if (cells.IsEmpty())
                return;

            if (propertyName == PrintAlignmentValueExtractorConstants.RowSpacingPropertyName)
                cells.Except(GetSectionCells(cellMappings)).ForEach(c => c.Metadata.DeleteValue(StandardRuntimeMetadata.OverrideRowColSize));
            else
                cells.ForEach(c => c.Metadata.DeleteValue(StandardRuntimeMetadata.OverrideRowColSize));
        }

        private void SetValue(IDictionary<string, string> cellMappings, string propertyName, double value)
        {
            var cells = GetCellsAndCache(cellMappings, propertyName, out _);
            if (cells.IsEmpty())
                return;

            // Inverts the percentage read in GetValue for each cell: a value of 20 at 125 stores
            // 20 * 125 / 100 = 25. The default branch below stores the given value unchanged
            // instead.
            Func<ICell, double> getValue = cell => cell.Value.AsDouble * value / 100d;
            switch (propertyName)
            {
                case PrintAlignmentValueExtractorConstants.RowSpacingPropertyName:
                    cells = cells.Except(GetSectionCells(cellMappings)).ToArray();
                    break;
                case PrintAlignmentValueExtractorConstants.ColumnSpacingPropertyName:
                    break;
                default:
                    getValue = cell => value;
                    break;
            }

            cells.ForEach(c => c.Metadata.SetValue(StandardRuntimeMetadata.OverrideRowColSize, getValue(c)));
        }

        public void SetValue(string page, double? value, [CallerMemberName] string? propertyName = null)
        {
            if (value is null ||
                propertyName is null ||
                !PrintAlignmentValueExtractorConstants.FormCellMappings.TryGetValue(page, out var cellMappings))
                return;

            SetValue(cellMappings, propertyName, value.Value);
        }

        public IEnumerable<PageAlignmentViewModel> GetAvailablePages(System.Func<string, ISheetViewModel>? sheetViewModelResolver = null)
        {
            // Without a resolver every page becomes null in the second Select, so the result is
            // empty.
            sheetViewModelResolver ??= sheetName => null;

            // The query is lazy, so lookups and cache filling happen only when the result is
            // enumerated.
            return PrintAlignmentValueExtractorConstants.FormCellMappings
                .Select(pair =>
                {
                    // A page qualifies only if both spacing values resolve to a number on the same
                    // sheet; the numbers themselves are not used.
                    if (GetValue(pair.Value, PrintAlignmentValueExtractorConstants.RowSpacingPropertyName, out var rowSheetName) is double rowValue &&
                        GetValue(pair.Value, PrintAlignmentValueExtractorConstants.ColumnSpacingPropertyName, out var colSheetName) is double colValue &&
                        rowSheetName == colSheetName)
                        return new { PageName = pair.Key, SheetName = rowSheetName };

                    return null;
                })
                .WhereNotNull()
                .Select(p =>
                {
                    if (sheetViewModelResolver(p.SheetName) is ISheetViewModel viewModel)
                        return new PageAlignmentViewModel(this, p.PageName, p.SheetName, viewModel);

                    return null;
                })
                .WhereNotNull();
        }
    }
}
