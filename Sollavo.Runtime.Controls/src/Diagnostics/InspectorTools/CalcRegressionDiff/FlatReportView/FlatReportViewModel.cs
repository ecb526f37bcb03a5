/*
 * Turns calculation regression diffs into a flat, sorted list of rows for display. Each diff
 * becomes one FlatDiffItem for a single cell, or one item per row and column position when either
 * side holds an array. Every item carries the form name with its instance, the sheet, a cell name,
 * and the form version on each side looked up through the supplied functions. The list is sorted
 * by form, sheet and cell and materialized once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Diagnostics.CalcRegression;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.FlatReportView
{
    /// <summary>
    /// One display row holding only strings. Row and Column are empty for single-cell diffs and
    /// hold 1-based positions for array diffs.
    /// </summary>
    public class FlatDiffItem
    {
        public string Form {get; private set;}
        public string Sheet {get; private set;}
        public string Cell {get; private set;}
        public string Row { get; private set; }
        public string Column { get; private set; }
        public string BaselineFormVersion { get; private set; }
        public string CurrentFormVersion { get; private set; }
        public string BaselineValue { get; private set; }
        public string CurrentValue { get; private set; }

        public FlatDiffItem(string form, string sheet, string cell, string row, string col,
            string baseFormVersion, string crrFormVersion, 
            string baseValue, string crrValue)
        {
            Form = form;
            Sheet = sheet;
            Cell = cell;
            Row = row;
            Column = col;
            BaselineFormVersion = baseFormVersion;
            CurrentFormVersion = crrFormVersion;
            BaselineValue = baseValue;
            CurrentValue = crrValue;
        }
    }
    /// <summary>
    /// Items is built once in the constructor and never changes afterward.
    /// </summary>
    public class FlatReportViewModel : BaseDiffReportViewModel
    {
        // Create a place to store the items
        public IEnumerable<FlatDiffItem> Items{get; private set;}

        /// <summary>
        /// ToList forces the lazy CreateFlatDiffItem iterators to run here, once. The form-id
        /// functions are called while the constructor runs, not later.
        /// </summary>
        public FlatReportViewModel(IEnumerable<Diff> items, 
            Func<string, FormMasterId> getBaseFormId, Func<string, FormMasterId> getCurrentFormId)
        {
            // Create the FlatDiffItems
            this.Items = items.SelectMany(i => CreateFlatDiffItem(i, getBaseFormId, getCurrentFormId))
                .OrderBy(i => i.Form).ThenBy(i => i.Sheet).ThenBy(i => i.Cell).ToList();
        }

        /// <summary>
        /// An iterator: all lookups and yields run only when the sequence is enumerated.
        /// </summary>
        private static IEnumerable<FlatDiffItem> CreateFlatDiffItem(Diff diffItem, 
            Func<string, FormMasterId> getBaseFormId, Func<string, FormMasterId>getCurrentFormId)
        {
            
            // Get information about the forms and their cells
            FormKey formKey = diffItem.Id.GetFormKey();
            // The instance id is part of the name, so copies of the same form sort and display
            // apart, as in "Main : 2".
            string formName = $"{formKey.Name} : {formKey.InstanceId}";
            string sheetName = diffItem.Id.GetSheetName();

            //Get Values from Diff item
            IValueArray baselineArray; IValueArray crrArray;
            // Both sides are read the same way. A side that holds an array sets its array output,
            // which selects the range branch below.
            GetValuesFromCell(diffItem.BaselineCell, out var basePasteString, out var baseValue, out baselineArray);
            GetValuesFromCell(diffItem.ComparisonCell, out var crrPasteString, out var crrValue, out crrArray);


            //Get Cell Name and Form Version information
            string cellName = FormatCellName(basePasteString, crrPasteString, diffItem.Id.GetCellPosition());  
            // The version of each side comes from the supplied function for that side, keyed only
            // by the form's name.
            var baseFormVer = FormatFormVersion(getBaseFormId(formKey.Name), null);
            var crrFormVer = FormatFormVersion(getCurrentFormId(formKey.Name), null);


            // Check for Ranges
            if (baselineArray != null || crrArray != null)
            {
                // Build the collection of items we'll need.
                int rows = Math.Max(baselineArray?.NumRows ?? 0, crrArray?.NumRows ?? 0) ;
                // The grid covers the larger size of the two sides: a 2×3 baseline against a 4×1
                // current gives 4 rows and 3 columns, so 12 items, with a missing side treated as
                // 0 by 0.
                int cols = Math.Max(baselineArray?.NumCols ?? 0, crrArray?.NumCols ?? 0);
                // Column headers are built once per diff, not once per cell, from both arrays'
                // names for each 1-based column.
                List<string> colNames = Enumerable.Range(1, cols)
                    .Select(col =>
                    {
                        string baseColName = GetColName(baselineArray, col);
                        string crrColName = GetColName(crrArray, col);
                        return FormatColumnName(baseColName, crrColName, col);
                    })
                    .ToList();
                
                //Checking Ranges in Cells
                for (int row = 1; row <= rows; row++)
                {
              
                    // Rows and columns are 1-based, so the header for column col is at index
                    // col-1.
                    for (int col = 1; col <= cols; col++)
                    {
                        // Row numbers use the invariant culture, so the text does not depend on
                        // the user's locale.
                        yield return new FlatDiffItem(formName, sheetName, cellName, row.ToString(CultureInfo.InvariantCulture), colNames[col-1],baseFormVer, crrFormVer,
                            GetArrValue(baselineArray, row, col), GetArrValue(crrArray, row, col));
                    }
                }
            }
            else
            {
                //Single Cells
                yield return new FlatDiffItem(formName, sheetName, cellName, row: string.Empty, col: string.Empty, baseFormVer, crrFormVer,baseValue, crrValue);
            }


        }
    }
}
