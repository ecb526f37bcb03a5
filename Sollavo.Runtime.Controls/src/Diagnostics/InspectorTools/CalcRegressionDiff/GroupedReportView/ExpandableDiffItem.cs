/*
 * One node of the grouped diff tree (a form, sheet, cell, array row or array column) carrying a
 * display name, baseline and current value texts and a nesting Level used for indentation. A null
 * children argument becomes an empty list, so leaves still answer Children.Any().
 */
using System.Collections.Generic;
using Sollavo.Runtime.Controls.Primitives.Expandables;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView
{
    public class ExpandableDiffItem : ExpandableItem<ExpandableDiffItem>
    {
        public string Name { get; private set; }
        public string BaselineValue { get; private set; }
        public string CurrentValue { get; private set; }
        public int Level { get; private set; } 

        public ExpandableDiffItem(string name, 
                                  int indentLevel,
                                  string baseValue = null, 
                                  string crrValue = null, 
                                  ICollection<ExpandableDiffItem> children = null)
        {
            Name = name;
            BaselineValue = baseValue;
            CurrentValue = crrValue;
            Level = indentLevel;
            Children = children ?? new List<ExpandableDiffItem>();
        }
    }
}
