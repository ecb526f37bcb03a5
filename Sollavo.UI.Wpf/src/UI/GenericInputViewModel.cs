/*
 * Mutable holder for an input dialog's title, field label and entered value.
 */
namespace Sollavo.UI.Wpf.UI
{
    public class GenericInputViewModel
    {
        public string DialogName { get; set; }
        public string LabelName { get; set; }
        public string Value { get; set; }
    }
}
