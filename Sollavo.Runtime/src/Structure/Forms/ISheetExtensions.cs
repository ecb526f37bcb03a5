/*
 * Adds cell-level helpers to a sheet: it reads and writes cells by position, A1-style text, row
 * and column, or uniform id, and it attaches names and formulas to them. Text positions go through
 * MatrixPos.Parse and then reach the MatrixPos overloads. Naming a cell registers a named
 * reference either on the sheet's parent (global) or on the sheet itself (local). The reference id
 * is mapped relative to its owner, and the cell is then bound to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
    public static class ISheetExtensions
    {
        /// <summary>
        /// Collects every position in the range with its current cell into a dictionary ordered by
        /// MatrixPos, then wraps it as a matrix over the same range. The cells are gathered when
        /// this is called.
        /// </summary>
        public static IMatrix<ICell> SubRange(this ISheet sheet, MatrixRange range)
        {
            var dict = range.Cells.ToDictionary(pos => pos, pos => sheet.Cell(pos.Row, pos.Column));

            return new SortedDictionary<MatrixPos, ICell>(dict).AsMatrix(range, null);
        }


        public static IObservable<ICell> ObserveCellValue(this ISheet sheet, params string[] cellNames)
        {
            return sheet.ObserveCellValue(cellNames);
        }


        /// <summary>
        /// Returns null when the id resolves to something other than a cell.
        /// </summary>
        public static ICell Cell(this ISheet sheet, MatrixPos pos)
        {
            return sheet.Cell(pos.Row, pos.Column);
        }

        public static ICell Cell(this ISheet sheet, IUniformId id)
        {
            return sheet.ResolveId(id) as ICell;
        }

        public static ICell Cell(this ISheet sheet, int row, int col)
        {
            return sheet.SpreadsheetCells.GetItem(row, col);
        }

        /// <summary>
        /// Parses the text with MatrixPos.Parse, then reads the cell at that row and column.
        /// </summary>
        public static ICell Cell(this ISheet sheet, string reference)
        {
            var pos = MatrixPos.Parse(reference);
            return sheet.SpreadsheetCells.GetItem(pos.Row, pos.Column);
        }

        /// <summary>
        /// Creates the named reference on the sheet's parent, so the name is global rather than
        /// sheet-local. Its id is mapped relative to the parent's id, and the cell's data binding
        /// is updated to it.
        /// </summary>
        public static void SetCellGlobalName(this ISheet sheet, MatrixPos position, string name)
        {
            var cell = sheet.SpreadsheetCells.GetItem(position);

            var mappedRefId = ActiveModelReferenceMapper.MapCurrent(
                sheet.Parent.CreateNamedMatrixCellReference(name, cell.UniformId).UniformId,
                sheet.Parent.UniformId);
            cell.UpdateDataBinding(mappedRefId);
        }

        /// <summary>
        /// Same steps as SetCellGlobalName, but the reference lives on the sheet and is mapped
        /// against the sheet's id, making the name local.
        /// </summary>
        public static void SetCellLocalName(this ISheet sheet, MatrixPos position, string name)
        {
            var cell = sheet.SpreadsheetCells.GetItem(position);

            var mappedRefId = ActiveModelReferenceMapper.MapCurrent(
                sheet.CreateNamedMatrixCellReference(name, cell.UniformId).UniformId,
                sheet.UniformId);
            cell.UpdateDataBinding(mappedRefId);
        }

        /// <summary>
        /// Has no null guard, so it assumes the local name exists.
        /// </summary>
        public static IUniformId GetNamedReferenceId(this ISheet sheet, string name)
        {
            return sheet.GetChild(FormsetUniformIdAxis.LocalName, name).UniformId;
        }

        /// <summary>
        /// Parses refStr with the parsing host two parents up. Returns null instead of throwing
        /// when parsing fails.
        /// </summary>
        public static INamedReference SetNamedReference(this ISheet sheet, string name, string refStr)
        {
            IReference reference;
            if (Parser.ParseReference(sheet.Parent.Parent.ParsingHost, sheet, refStr, false, out reference))
                return sheet.CreateNamedReference(name, reference);
            return null;
        }


        /// <summary>
        /// Only the variant part of the runtime value is stored in the cell.
        /// </summary>
        public static void SetCellRuntimeValue(this ISheet sheet, MatrixPos position, RuntimeValue value)
        {
            var cell = sheet.SpreadsheetCells.GetItem(position);
            cell.Value = value.Variant;
        }

        public static RuntimeValue GetCellRuntimeValue(this ISheet sheet, MatrixPos position)
        {
            var form = sheet.Parent.Parent;
            var cell = sheet.SpreadsheetCells.GetItem(position);
            // A position with no cell reads as RuntimeValue.Empty.
            if (cell == null)
                return RuntimeValue.Empty;
            return cell.Value;
        }

        public static string GetCellFormulaAsText(this ISheet sheet, MatrixPos position)
        {
            var cell = sheet.SpreadsheetCells.GetItem(position);
            // Empty string when there is no cell at the position or unparsing yields null.
            return cell?.UnparseFormula() ?? string.Empty;
        }

        public static string GetCellFormulaAsText(this ISheet sheet, string position)
        {
            return GetCellFormulaAsText(sheet, MatrixPos.Parse(position));
        }

        public static void SetCellRuntimeValue(this ISheet sheet, string position, RuntimeValue value)
        {
            SetCellRuntimeValue(sheet, MatrixPos.Parse(position), value);
        }

        public static RuntimeValue GetCellRuntimeValue(this ISheet sheet, string position)
        {
            return GetCellRuntimeValue(sheet, MatrixPos.Parse(position));
        }


        /// <summary>
        /// The formula text goes unparsed to the cell's SetFormula.
        /// </summary>
        public static void SetCellFormula(this ISheet sheet, MatrixPos position, string formula)
        {
            var cell = sheet.SpreadsheetCells.GetItem(position);
            cell.SetFormula(formula);
        }

        public static void SetCellFormula(this ISheet sheet, string position, string formula)
        {
            SetCellFormula(sheet, MatrixPos.Parse(position), formula);
        }
    }
}
