extern alias Runtime;
using System.IO;
using System.Linq;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.FlatReportView;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView;
using Sollavo.Runtime.Diagnostics.CalcRegression;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Controls.Inspector
{
    /// <summary>
    /// The calc regression diff compares a baseline sheet with a current one and lists each cell
    /// whose value changed: flat, as the inspector shows and exports it, or grouped by form and
    /// sheet, opening a level at a time.
    /// </summary>
    public class CalcRegressionDiffTests
    {
        public CalcRegressionDiffTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        private static RegressionSheet Sheet(string total, string rate)
        {
            var text = "SheetId: Formset[Id=F]/Form[FormKey=W2:1]/Sheet[Name=Page1]\n" +
                       "I: A1\nN: Total\nV: " + total + "\n\n" +
                       "I: B2\nN: Rate\nV: " + rate + "\n\n";
            return RegressionSheet.Load(new StringReader(text));
        }

        [Fact]
        public void OnlyTheChangedCellIsReportedWithBothValues()
        {
            var diffs = Sheet("10", "5").GetDiffs(Sheet("12", "5")).ToList();

            var item = Assert.Single(new FlatReportViewModel(diffs, name => null, name => null).Items);
            Assert.Equal("Page1", item.Sheet);
            Assert.StartsWith("Total", item.Cell);
            Assert.Equal("10", item.BaselineValue);
            Assert.Equal("12", item.CurrentValue);
            Assert.Null(item.BaselineFormVersion);

            var grouped = new GroupedReportViewModel(diffs, name => null, name => null);
            var form = Assert.Single(grouped.Items);
            Assert.Equal("Ver. Unknown", form.BaselineValue);
            form.IsExpanded = true;
            Assert.Equal(new[] { "W2 : 1", "Page1" }, grouped.Items.Select(i => i.Name));
            var cell = Assert.Single(Assert.Single(form.Children).Children);
            Assert.Equal(item.Cell, cell.Name);
            Assert.Equal("12", cell.CurrentValue);
        }
    }
}
