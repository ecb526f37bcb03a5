/*
 * Builds the grouped diff report as a tree. Diffs are grouped by form key, then by sheet name,
 * then one node per cell, and cells holding arrays get a row node per array row with a leaf per
 * column. Levels count from 0 at the form and grow by one per tier, which feeds the indentation in
 * the view. ExpandAll and CollapseAll walk the whole tree while the list's refresh is deferred and
 * a wait cursor is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Controls.Primitives.Expandables;
using Sollavo.Runtime.Diagnostics.CalcRegression;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView
{
    public class GroupedReportViewModel  : BaseDiffReportViewModel
    {
        public ExpandableReadonlyObservableList<ExpandableDiffItem> Items { get; private set; }
        public ICommand ExpandAll { get; private set; }
        public ICommand CollapseAll { get; private set; }

        public GroupedReportViewModel(IEnumerable<Diff> items, 
                                      Func<string, FormMasterId> getBaseFormId,
                                      Func<string, FormMasterId> getCurrentFormId)
        {
            // Forms keep the order of their first diff, since GroupBy preserves first-occurrence
            // order; each form's name is passed to both lookups to get the baseline and current
            // ids.
            Items = new ExpandableReadonlyObservableList<ExpandableDiffItem>(items.GroupBy(i => i.Id.GetFormKey())
                                                                                   .Select(g => CreateFormItem(g,
                                                                                                               0,
                                                                                                               getBaseFormId(g.Key.Name),
                                                                                                               getCurrentFormId(g.Key.Name)))
                                                                                   .ToList());
            ExpandAll = new DelegateCommand(() =>
                                            {
                                                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                                                // Refresh is deferred so the many IsExpanded changes
                                                // reach the list in one pass when the scope ends;
                                                // the walk runs over a ToList snapshot of Items.
                                                using (Items.DeferRefresh())
                                                {
                                                    ExecuteExpandAll(Items.ToList());    
                                                }
                                                System.Windows.Input.Mouse.OverrideCursor = null;
                                            });

            CollapseAll = new DelegateCommand(() =>
                                              {
                                                  System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                                                  using (Items.DeferRefresh())
                                                  {
                                                      ExecuteCollapseAll(Items.ToList());    
                                                  }
                                                  System.Windows.Input.Mouse.OverrideCursor = null;
                                              });
        }

        /// <summary>
        /// Expands children before their parent, depth first, so every level down to the leaves
        /// ends up expanded.
        /// </summary>
        private static void ExecuteExpandAll(IEnumerable<ExpandableDiffItem> items)
        {
            foreach(var i in items)
            {
                if (i.Children.Any())
                {
                    ExecuteExpandAll(i.Children);
                }

                i.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collapses each parent and then its descendants, so a later expand of the parent shows
        /// its children closed.
        /// </summary>
        private static void ExecuteCollapseAll(IEnumerable<ExpandableDiffItem> items)
        {
            foreach (var item in items)
            {
                item.IsExpanded = false;
                if (item.Children.Any())
                {
                    ExecuteCollapseAll(item.Children);
                }
            }
        }

        /// <summary>
        /// Top-level node named "Name : InstanceId" whose value columns show the baseline and
        /// current form versions; sheets beneath it keep first-occurrence order.
        /// </summary>
        private static ExpandableDiffItem CreateFormItem(IGrouping<FormKey, Diff> formGroup, 
                                                         int indentLevel,
                                                         FormMasterId baseFormId,
                                                         FormMasterId crrFormId)
            => new(name: string.Format("{0} : {1}", formGroup.Key.Name, formGroup.Key.InstanceId),
                   indentLevel: indentLevel,
                   baseValue: string.Format("Ver. {0}", FormatFormVersion(baseFormId, "Unknown")),
                   crrValue: string.Format("Ver. {0}", FormatFormVersion(crrFormId, "Unknown")),
                   children: formGroup.GroupBy(i => i.Id.GetSheetName()).Select(g => CreateSheetItem(g, indentLevel + 1)).ToList());

        /// <summary>
        /// Sheet node with empty value columns; its cell nodes are sorted by name.
        /// </summary>
        private static ExpandableDiffItem CreateSheetItem(IGrouping<string, Diff> sheetGroup, int indentLevel)
            => new(name: sheetGroup.Key,
                   indentLevel: indentLevel,
                   baseValue: string.Empty,
                   crrValue: string.Empty,
                   children: sheetGroup.Select(diffItem => CreateDiffItem(diffItem, indentLevel + 1)).OrderBy(i => i.Name).ToList());

        /// <summary>
        /// A scalar cell becomes a single leaf with both values. If either side holds an array, the
        /// cell gets one child per row and each row one leaf per column.
        /// </summary>
        private static ExpandableDiffItem CreateDiffItem(Diff diffItem,
                                                         int indentLevel)
        {
            GetValuesFromCell(diffItem.BaselineCell, out var baseFormRow, out var baseValue, out var baseArray);
            GetValuesFromCell(diffItem.ComparisonCell, out var crrFormRow, out var crrValue, out var crrArray);
            var cellName = FormatCellName(baseFormRow, crrFormRow, diffItem.Id.GetCellPosition());

            // The cell is a plain leaf only when neither side holds an array.
            if (baseArray is null && crrArray is null)
            {
                return new ExpandableDiffItem(name: cellName, indentLevel: indentLevel, baseValue: baseValue, crrValue: crrValue);
            }
            
            // Number of rows is the max of both arrays.
            var numRows = Math.Max(baseArray?.NumRows ?? 0, crrArray?.NumRows ?? 0);
            var numCols = Math.Max(baseArray?.NumCols ?? 0, crrArray?.NumCols ?? 0);
            // Column names are computed once per column index and reused for every row. Example: a
            // 2-by-3 baseline array and a 3-by-2 current array give numRows 3 and numCols 3, so
            // three row nodes with three leaves each.
            var colNames = Enumerable.Range(1, numCols).Select(col =>
                                                               {
                                                                   var baseColName = GetColName(baseArray, col);
                                                                   var crrColName = GetColName(crrArray, col);
                                                                   return FormatColumnName(baseColName, crrColName, col);
                                                               }).ToList();

            var children = new List<ExpandableDiffItem>();
            // Rows and columns are passed 1-based to GetArrValue, while colNames is 0-based, hence
            // col - 1.
            for (var row = 1;
                 row <= numRows;
                 row++)
            {
                // Create new group for each row under the cell item.
                var rowChildrenItems = new List<ExpandableDiffItem>();
                for (var col = 1;
                     col <= numCols;
                     col++)
                {
                    // Leaves sit two levels below the cell, under row nodes one level below it.
                    var item = new ExpandableDiffItem(colNames[col - 1],  indentLevel + 2, GetArrValue(baseArray, row, col), GetArrValue(crrArray, row, col));
                    rowChildrenItems.Add(item);
                }

                var rowItem = new ExpandableDiffItem(name: $"Row: {row}",
                                                     indentLevel: indentLevel + 1,
                                                     baseValue: string.Empty,
                                                     crrValue: string.Empty,
                                                     children: rowChildrenItems);
                children.Add(rowItem);
            }

            return new ExpandableDiffItem(name: cellName, indentLevel: indentLevel, baseValue: string.Empty, crrValue: string.Empty, children: children);
        }
    }
}
