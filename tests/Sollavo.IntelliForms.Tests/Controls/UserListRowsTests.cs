/*
 * Builds small two-column DataTables and reads and writes them through fresh DetailRowView
 * objects, so a value written through one view must be found by another over the same table. The
 * asserts show rows and columns counted from one, not zero.
 */
extern alias Runtime;
using System.Data;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Controls
{
    /// <summary>
    /// A user list's rows as its grid edits them: UserListDatagridTable shows its DataTable through
    /// a UserListTable, and each DetailRowView reads and writes the table's prefixed-string cells
    /// by column name.
    /// </summary>
    public class UserListRowsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the runtime module is initialized before
        /// every test runs.
        /// </summary>
        public UserListRowsTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        private static DetailRowView Row(DataTable table, int index)
        {
            return new DetailRowView(new UserListTable(table), index, -1);
        }

        private static DataTable CreateTable(params string[] descriptions)
        {
            var table = new DataTable("List");
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Total", typeof(string));
            foreach (var d in descriptions)
                table.Rows.Add(((RuntimeValue)d).AsVariant.AsPrefixedString, null);
            return table;
        }

        [Fact]
        public void RowsEditTheTableByColumnNameAndFindByText()
        {
            var table = CreateTable("Office rent", "Phone");
            var second = Row(table, 2);
            // With two rows, index 2 is the last valid row and 3 is past the end.
            Assert.True(second.IsValidIndex);
            Assert.False(Row(table, 3).IsValidIndex);
            Assert.Equal(2, second.GetColumnIndex("Total"));
            Assert.Equal("Phone", ((RuntimeValue)second["Description"]).AsString);
            // An empty cell reads as an empty value.
            Assert.True(((RuntimeValue)second["Total"]).IsEmpty);

            second["Total"] = (RuntimeValue)42.5;
            // A second view over the same table reads 42.5, so the write reached the DataTable
            // itself and not only this view.
            Assert.Equal(42.5, ((RuntimeValue)Row(table, 2)["Total"]).AsDouble);
            Assert.Equal(42.5, second.GetValue(2, 2).Value.AsDouble);

            // Matching ignores case: RENT finds the first row, Office rent, while rent does not
            // occur in Phone.
            Assert.True(Row(table, 1).MatchText("RENT"));
            Assert.False(second.MatchText("rent"));
        }

        [Fact]
        public void ColumnsAreStoredWithTheirFormatStringAndTotalFlag()
        {
            var column = new CustomUserColumn { Header = "Total", Width = 100, IsLinkedTotalColumn = true };

            var data = new CustomUserColumnData(column);

            Assert.Equal("Total", data.Header);
            Assert.Equal(100, data.Width);
            Assert.True(data.IsTotalColumn);
            Assert.Null(data.ValueFormat);
        }
    }
}
