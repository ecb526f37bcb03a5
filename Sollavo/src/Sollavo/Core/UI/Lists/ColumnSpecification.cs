/*
 * Describes one list column: the bound field, its header text, its position and a display format
 * string.
 */
namespace SOLLAVO.Core.UI.Lists
{
    public class ColumnSpecification
    {
        public string FieldName { get; set; }
        public string HeaderText { get; set; }
        public int Index { get; set; }
        public string Format { get; set; }
    }
}
