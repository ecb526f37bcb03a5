/*
 * Extension helpers on ICell for setting or clearing formulas through the parser, reading and
 * writing runtime metadata, and tracking modification on the owning form. They also tag individual
 * positions of an array-valued cell by storing strings of the form rowId@column[@extra] in a
 * list-valued metadata entry, built by GetIntersectionString and matched by IsMetadataMatch and
 * SetArrayMetadata. Other helpers pull argument text out of a formula by plain string splitting. A
 * trial circularity check temporarily swaps in a candidate formula, asks the calculation engine,
 * then restores the original formula and dependency graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;
using System.Reactive.Disposables;

namespace Sollavo.Runtime.Structure.Forms
{
    public static class ICellExtensions
    {
        /// <summary>
        /// Separates the row id, the column and the optional supplemental part of intersection
        /// strings; the same character is used when splitting them back apart.
        /// </summary>
        private const char Delimiter = '@';

        public static void SetFormula(this ICell cell, IParsingHost parsingHost, string formula)
        {
            // A blank formula or one holding only "=" removes the formula and clears the
            // calculated value instead of being parsed; any other text is parsed into the slot's
            // formula builder.
            if (string.IsNullOrWhiteSpace(formula) || formula == "=")
            {
                cell.FormulaSlot.DeleteFormula();
                cell.ClearCalculated();
            }
            else
                Parser.Parse(parsingHost, cell, cell.FormulaSlot.GetFormulaBuilder(), formula);
        }

        public static void SetFormula(this ICell cell, IAstNode formulaAst)
        {
            // Takes the parsing host from the cell's own formset; the next overload accepts one
            // explicitly.
            Parser.Parse(cell.Formset.ParsingHost, cell, cell.FormulaSlot.GetFormulaBuilder(),
                formulaAst, true);
        }

        public static void SetFormula(this ICell cell, IAstNode formulaAst, IParsingHost parsingHost)
        {
            Parser.Parse(parsingHost, cell, cell.FormulaSlot.GetFormulaBuilder(), formulaAst, true);
        }

        [Obsolete("Use ICell.Formula")]
        public static void SetFormula(this ICell cell, string formula)
        {
            cell.Formula = formula;
        }

        [Obsolete("Use ICell.Formula")]
        public static string GetFormula(this ICell cell)
        {
            return cell.Formula;
        }

        public static void SetCustomized(this ICell cell, bool isCustomized)
        {
            cell.Metadata.SetValue(StandardRuntimeMetadata.IsCustomized, isCustomized);
        }

        public static void SetUserEntry(this ICell cell, RuntimeValue value)
        {
            cell.UserEnterValue(cell.Formset, value.Variant);
        }

        public static void SetPrimaryNamedReference(this ICell cell, INamedReference reference)
        {
            // Maps the reference's id into the current context of this cell's id before rebinding
            // the cell's data to it.
            IUniformId id = ActiveModelReferenceMapper.MapCurrent(reference.UniformId, cell.UniformId);
            cell.UpdateDataBinding(id);
        }

        public static RuntimeValue GetRuntimeValue(this ICell cell)
        {
            // A null cell gives RuntimeValue.Unset instead of throwing, so callers can pass the
            // result of a failed lookup straight in.
            if (cell == null)
                return RuntimeValue.Unset;

            return cell.Value;
        }

        public static string GetArrayName(this ICell arrayCell)
        {
            // Returns an empty string, not null, when the cell, its binding name or that name's
            // segment is missing.
            if (arrayCell?.DataBindingName == null || arrayCell.DataBindingName.Segment == null)
            {
                return string.Empty;
            }
            return arrayCell.DataBindingName.Segment.Value.ToString();
        }

        public static bool IsMetadataMatch(this ICell arrayCell, MetadataKey key, int rowIndex, int colIndex)
        {
            // Matches when a stored entry and this cell's intersection string contain one another
            // and agree on the row id and column parts, so supplemental data after the column is
            // ignored; for example a stored "R@3@x" matches the intersection "R@3".
            string intersection = arrayCell.GetIntersectionString(rowIndex, colIndex);
            IList<string> values = GetVariantValues(arrayCell.MetadataValues.GetItem(key));
            return IsMatch(values, intersection);
        }

        public static bool IsMatch(IEnumerable<string> values, string intersection)
        {
            // Null values or a null intersection give false.
            return values != null && intersection != null && values.Any(v => Contains(v, intersection) && IsIntersectionMatchExact(v, intersection));
        }

        private static bool IsIntersectionMatchExact(string value1, string value2)
        {
            string[] array1 = value1.Split(Delimiter);
            string[] array2 = value2.Split(Delimiter);

            // Compares only the first two parts, row id and column, of each string.
            return array1[0] == array2[0] && array1[1] == array2[1];
        }

        private static string GetMetadataMatch(IEnumerable<string> values, string intersection)
        {
            // Returns the first entry related by containment alone, without the part-by-part check
            // IsMatch adds; SetArrayMetadata uses it to decide whether an entry exists and which
            // one to remove.
            return values?.FirstOrDefault(v => Contains(v, intersection));
        }

        private static bool Contains(string item1, string item2)
        {
            // Containment is tested both ways, so "R@1" also relates to "R@12".
            return item1.Contains(item2) || item2.Contains(item1);
        }

        private static IList<string> GetVariantValues(IMetadataValue variantsMeta)
        {
            if (variantsMeta == null)
                return null;
            // Converts the list-valued metadata to strings in a new list, which SetArrayMetadata
            // edits and then writes back.
            return variantsMeta.Value.AsValueList
                .Select(x => x.AsString).ToList();
        }

        public static string GetIntersectionString(this ICell arrayCell, int row, int col,
            string supplementalData = null)
        {
            bool errValue = false;
            // The cell value has to convert to a cell data array; otherwise there is no row to
            // identify and null is returned.
            ICellDataArray valueSlotValueArray = RuntimeValueProxy.ConvertToCellDataArray(arrayCell.Value.Variant, ref errValue);
            if (valueSlotValueArray == null)
            {
                return null;
            }
            // Rows are 1-based; anything outside 1..NumRows gives null.
            if (row < 1 || row > valueSlotValueArray.RowAssociations.NumRows)
                return null;

            // The row index is turned into the row's id through its row association, so the string
            // names the row itself rather than its current position.
            return
                GetIntersectionString(valueSlotValueArray.RowAssociations.AssociatedRow(row).RowId, col,
                    supplementalData);
        }

        public static string GetIntersectionString(Guid rowId, int col, string supplementalData)
        {
            // The row id is written as 32 hex digits without hyphens; column 2 with supplemental
            // "x" gives "<rowid>@2@x", and without supplemental data "<rowid>@2". An empty Guid
            // gives null.
            if (rowId != Guid.Empty)
            {
                if (!string.IsNullOrEmpty(supplementalData))
                {
                    return "{1}{0}{2}{0}{3}".FormatWith('@', rowId.ToString("N"), col, supplementalData);
                }
                else
                {
                    return "{1}{0}{2}".FormatWith('@', rowId.ToString("N"), col);
                }
            }
            return null;
        }

        public static IEnumerable<string> GetValuesFromIntersectionString(string intersectionString)
        {
            if (!string.IsNullOrEmpty(intersectionString))
            {
                // Splits into the row id, the column and, when present, the supplemental part;
                // null or empty input gives null.
                return intersectionString.Split(Delimiter);
            }
            return null;
        }

        public static void SetArrayMetadata(this ICell arrayCell, MetadataKey key, int rowIndex, int colIndex, bool value, string supplementalData = null)
        {
            // Nothing is recorded when no intersection can be formed: a value that is not a cell
            // data array, an out-of-range row or an empty row id.
            string intersection = arrayCell.GetIntersectionString(rowIndex, colIndex, supplementalData);
            if (string.IsNullOrEmpty(intersection))
                return;

            bool created;
            IMetadataValue metaValue = arrayCell.MetadataValues.GetOrCreateItem(key, out created);
            // A freshly created entry starts as an empty list so GetVariantValues can read it as
            // one.
            if (created)
                metaValue.Value = Variant.Create(new List<Variant>());

            var values = GetVariantValues(metaValue);
            if (values == null)
                return;

            // The existing entry is found by loose containment, so clearing removes the first
            // entry related to this intersection.
            var matchingValue = GetMetadataMatch(values, intersection);
            bool exists = matchingValue != null;

            // Adds when setting and absent, removes when clearing and present; the other two cases
            // leave the list unchanged, but it is still written back below.
            if (value && !exists)
                values.Add(intersection);
            else if (!value && exists)
                values.Remove(matchingValue);

            // An emptied list deletes the metadata key outright instead of storing an empty list;
            // otherwise the edited list replaces the stored value.
            if (values.Count == 0)
                arrayCell.MetadataValues.Delete(key);
            else
                arrayCell.MetadataValues.GetItem(key).Value = Variant.Create(values.Select(Variant.Create));
        }

        public static bool IsInvalid(this ICell cell)
        {
            // Reads false when the cell carries no IsInvalid metadata.
            return cell.Metadata.GetValueOrDefault(StandardRuntimeMetadata.IsInvalid,
                Variant.Create(false)).AsBool;
        }

        public static bool IsCellDataArray(this ICell cell)
        {
            return cell != null && cell.Value.Variant.IsCellDataArray();
        }

        public static IDisposable WriteCycleFormula(this ICell cell, int first, int last)
        {
            // The current formula is saved first; the cell then loses its override and value and
            // gets an AVRANGE formula over first and last. Disposing the result restores only the
            // saved formula, not the cleared override or value.
            var currentFormula = cell.Formula;
            cell.ClearOverride();
            cell.Value = Variant.Unset;
            cell.Formula = string.Format("AVRANGE({0},{1})", first, last);

            return Disposable.Create(() => cell.Formula = currentFormula);
        }

        [Obsolete("Use ICell.GetCellName()")]
        public static string TryGetArrayName(this ICell cell)
        {
            if (cell != null)
            {
                return cell.GetArrayName();
            }
            return string.Empty;
        }

        public static void SetModified(this ICell cell)
        {
            // Calls SetModified only when the form is not already modified; a null cell, sheet or
            // form makes this a no-op.
            if (cell != null && cell.Sheet != null && cell.Sheet.Form != null && !cell.Sheet.Form.Modified)
            {
                cell.Sheet.Form.SetModified();
            }
        }

        public static bool IsModified(this ICell cell)
        {
            return cell != null && cell.Sheet != null && cell.Sheet.Form != null && cell.Sheet.Form.Modified;
        }

        public static IEnumerable<string> ParseFunctionIdxFormulaForArguments(this ICell cell)
        {
            return cell.ParseFunctionFormulaForArguments("IDX");
        }

        public static IEnumerable<string> ParseFunctionAvSelectFormulaForArguments(this ICell cell)
        {
            return cell.ParseFunctionFormulaForArguments("AVSELECT");
        }

        public static IEnumerable<string> ParseFunctionAvFilterFormulaForArguments(this ICell cell)
        {
            return cell.ParseFunctionFormulaForArguments("AVFILTER");
        }

        public static IEnumerable<string> ParseFunctionFormulaForArguments(this ICell cell, string functionName)
        {
            // Returns null when there is no formula or the function name appears nowhere in its
            // text; the test is a plain substring search.
            if (cell == null || string.IsNullOrEmpty(cell.Formula) || !cell.Formula.Contains(functionName))
                return null;

            // Splits the text from the first occurrence of the name on commas and parentheses and
            // drops the first piece, the name itself. For IDX("a", 2) the pieces "a" and 2 remain
            // after trimming quotes and spaces. Any text after the closing parenthesis is split
            // and returned as well.
            var strings = cell.Formula.Substring(cell.Formula.IndexOf(functionName)).Split(new[] { ',', '(', ')' },
                StringSplitOptions.RemoveEmptyEntries).Skip(1);
            return strings.Select(t => t.Trim('"', ' '));
        }

        public static ILayedOutCell GetLayOutCell<TFormsetView, TFormView, TSheetView>(this ICell cell, ISheetViewModel<TFormsetView, TFormView, TSheetView> sheet)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Picks the first visible laid-out cell whose bound cell shares this cell's id
            // segment, or null when none does.
            var segment = cell.UniformId.Segment;
            return sheet.SheetLayout.VisibleCells.Where(c => c.BoundCell != null).FirstOrDefault(c => c.BoundCell.UniformId.Segment == segment);
        }
        #region Circular Formula Check


        public static bool? IsCircular(this ICell cell, string formula)
        {
            // The explicit cast throws if the cell is not an IActiveFormsetElement.
            var formsetElement = ((IActiveFormsetElement)cell);
            var calcContext = formsetElement.Formset != null ? formsetElement.Formset.CalculationContext : null;
            var fc = calcContext as IHasCalcEngine;
            var mc = cell as MatrixCell;
            // Null means no check could be made: there is no calculation context, it has no calc
            // engine, or the cell is not a MatrixCell.
            if (calcContext == null || fc == null || mc == null)
            {
                return null;
            }
            var ce = fc.CalcEngine;
            var currentFormula = cell.Formula;
            // The candidate formula is installed and precedents rebuilt so the engine sees its
            // dependencies. The original formula is then restored and precedents rebuilt again, so
            // the graph matches the cell's real formula afterwards.
            cell.Formula = formula;
            calcContext.NodeList.RebuildPrecedents(calcContext);
            var isCircular = ce.IsCircular(mc.Reference.Node);
            cell.Formula = currentFormula;
            calcContext.NodeList.RebuildPrecedents(calcContext);
            return isCircular;
        }

        #endregion
    }
}
