/*
 * Pairs a cell's stored value with the text shown for it, and prints that text.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class CellValueItem
    {
        public string Value { get; set; }
        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
