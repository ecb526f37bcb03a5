/*
 * Extension helpers on IForm for observing cell values through the formset and resolving ids to
 * cells, following one level of named reference. Detail sheet and array names are read row by row
 * from the arrDGTable and arrVCRToolbar tables, with data grid entries listed before toolbar
 * entries. Further helpers create and look up named references and find every named reference that
 * points at the same cell as a given name. InitializeErrTableCells walks the rows under the
 * ERR_Flag column until the table ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms
{
    public static class IFormExtensions
    {
        public static IObservable<ICell> ObserveCellValue(this IForm form, IEnumerable<string> cellNames)
        {
            // Passes the form's key so the formset observes only cells of this form.
            return form.Formset.ObserveCellValue(form.FormKey, cellNames);
        }

        public static IObservable<ICell> ObserveCellValue(this IForm form, params string[] cellNames)
        {
            // The cast picks the IEnumerable overload instead of calling this params overload
            // again.
            return ObserveCellValue(form, (IEnumerable<string>)cellNames);
        }

        public static ICell Cell(this IForm form, IUniformId id)
        {
            // A named reference is followed one step to the id it points at; whatever is not a
            // cell after that step gives null.
            IHasUniformId idItem = form.ResolveId(id);
            if (idItem is INamedReference)
                idItem = form.ResolveId(((INamedReference) idItem).IndirectReference.ReferenceUniformId);
            return idItem as ICell;
        }

        public static IEnumerable<string> GetDetailSheetNames(this IForm form, string arrayName)
        {
            // A missing data grid table contributes an empty sequence; a missing toolbar table is
            // simply not appended.
            ITable dataGridTable = form.GetTable("arrDGTable");
            var enumerable = dataGridTable != null ? GetDetailSheetNames(dataGridTable, arrayName, true) : Enumerable.Empty<string>();

            ITable vcrTable = form.GetTable("arrVCRToolbar");
            if (vcrTable != null)
                enumerable = enumerable.Concat(GetDetailSheetNames(vcrTable, arrayName, false));

            return enumerable;
        }

        public static IEnumerable<string> GetDetailSheetNames(ITable table, string arrayName, bool forDataGrid)
        {
            if (table == null)
            {
                yield return null;
            }
            // Table rows are 1-based; the table null test in the loop condition keeps the loop
            // from running when there is no table.
            for (int i = 1; table != null && i <= table.NumRows; i++)
            {
                var runtimeValue = table.GetElement(i, forDataGrid ? "arrDGArray" : "arrVCRArray")?.Value;
                string entry = runtimeValue != null ? runtimeValue.ToString() : string.Empty;
                // Rows whose array column reads "Input" in any case are skipped; rows naming
                // arrayName, compared without case, yield the sheet column of the same row.
                if (!string.IsNullOrEmpty(entry) && entry.EqualsIgnoreCase("Input"))
                    continue;
                if (!string.IsNullOrEmpty(entry) && entry.EqualsIgnoreCase(arrayName))
                    yield return table.GetElement(i, forDataGrid ? "arrDGSheet" : "arrVCRSheet").Value.ToString();
            }
        }

        public static IEnumerable<string> GetDetailArrayNames(this IForm form)
        {
            // Grid names come from arrDGArray and are followed by toolbar names from arrVCRArray.
            var c = GetDetailArrayNames(form.GetTable("arrDGTable"), "arrDGArray");
            var v = GetDetailArrayNames(form.GetTable("arrVCRToolbar"), "arrVCRArray");

            return c.Concat(v);
        }

        private static IEnumerable<string> GetDetailArrayNames(ITable table, string arrayNameColumn)
        {
            if (table == null)
            {
                yield return null;
            }
            for (int i = 1; table != null && i <= table.NumRows; i++)
            {
                var runtimeValue = table.GetElement(i, arrayNameColumn)?.Value;

                // One entry per row, with an empty string for a missing element, so entries line
                // up with row numbers.
                yield return runtimeValue != null ? runtimeValue.ToString() : string.Empty;
            }
        }

        public static void InitializeErrTableCells(this IForm form)
        {
            // check for error table
            var test = form.GetCellByName("ERR_Table");
            if (test == null)
                return;

            // The order matters: index 2 is ERR_Flag, which is picked out below.
            var columnHeaders = new[] { "ERR_Code", "ERR_Rank", "ERR_Flag", "ERR_Link", "ERR_Descrip", "ERR_NGLink" };

            // get all the headers
            var headers = columnHeaders.Select(h => form.GetCellByName(h)).ToArray();

            // without a flag column there is nothing to do
            var flagCell = headers[2]; 
            if (flagCell == null)
                return;
            
            // all columns except the flag column
            var otherCells = headers.WhereNotNull().Except(new[] { flagCell }).ToArray();

            // All other columns are read from the sheet that holds the flag header.
            ISheet sheet = flagCell.Parent;

            bool hasFormula = false;
            // Scans downward from the row after the flag header, no further than
            // ExcelSpreadsheetHeight rows, and stops at the first row the sheet returns no cell
            // for.
            for (int i = flagCell.Position.Row + 1; i < SpreadsheetConstants.ExcelSpreadsheetHeight; i++)
            {
                // retrieved directly from the sheet by row and column
                var flag = sheet.Cell(i, flagCell.Position.Column);

                if (flag == null)
                    break; // no more cells to retrieve

                // an empty flag ends the table unless the cell holds a formula
                if (flag.Value.IsEmpty)
                {
                    // An empty flag sets the stop condition to the negation of HasFormula: an
                    // empty flag without a formula gives true and ends the scan, while an empty
                    // flag with a formula gives false and the scan continues.
                    hasFormula = true;
                    var innerFlag = flag;
                    if (innerFlag == null && flag is IHasInner<ICell>)
                        innerFlag = ((IHasInner<ICell>)flag).Inner;
                    if (innerFlag != null)
                        hasFormula = !innerFlag.HasFormula;
                }

                foreach (var cell in otherCells)
                {
                    var cell1 = sheet.Cell(i, cell.Position.Column);
                }

                // The check comes after the other columns are read, so the row that ends the table
                // is still visited.
                if (hasFormula)
                    break;
            }
        }

        public static IUniformId GetNamedReferenceId(this IForm form, string name)
        {
            // Uses the global-name axis; the sheet-scoped variant below uses the local-name axis
            // under the named sheet.
            return form.GetChild(FormsetUniformIdAxis.GlobalName, name).UniformId;
        }

        public static IUniformId GetSheetNamedReferenceId(this IForm form, string sheetName, string name)
        {
            var sheet = form.GetChild(FormsetUniformIdAxis.Sheet, sheetName) as INavigableByUniformId;
            // Returns null when no sheet with that name is found.
            if (sheet == null)
                return null;

            return sheet.GetChild(FormsetUniformIdAxis.LocalName, name).UniformId;
        }

        public static INamedReference SetNamedReference(this IForm form, string name, string refStr)
        {
            IReference refObj;

            // Returns null when refStr does not parse; parsing uses the parent's parsing host with
            // this form as context.
            if (!Parser.ParseReference(form.Parent.ParsingHost, form, refStr, false, out refObj))
                return null;

            return form.CreateNamedReference(name, refObj);
        }

        /// <summary>
        /// True for form years 2016 and later, or when no form is given.
        /// </summary>
        public static bool Apply2DBarcodeFix(this IForm form)
        {
            if (form == null)
                return true;
            
            return form.MasterId.Year >= 2016;
        }

        public static IEnumerable<string> GetAlternateNames(this IForm form, string name)
        {
            // Yields nothing when the name does not resolve to a cell.
            var cell = form.GetCellByName(name);
            if (cell == null)
            {
                yield break;
            }

            foreach (var namedReference in form.NamedReferences)
            {
                ICell otherCell;

                // References that do not resolve to a cell, including those whose resolution
                // throws, are skipped so one bad reference does not end the enumeration.
                try
                {
                    if (!form.TryResolveToCell(namedReference.IndirectReference, out otherCell))
                    {
                        continue;
                    }
                }
                catch (Exception)
                {
                    continue;
                }

                // Two cells count as the same when they share a position and a sheet name, not by
                // object identity.
                if (cell.Position == otherCell.Position && cell.Sheet.Name == otherCell.Sheet.Name)
                {
                    yield return namedReference.Name;
                }
            }
        }
    }
}
