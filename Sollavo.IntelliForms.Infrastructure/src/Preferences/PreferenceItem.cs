/*
 * Plain mutable pair of strings: a selected tab name and a source.
 */
namespace Sollavo.IntelliForms.Infrastructure.Preferences
{
    public class PreferenceItem
    {
        public string SelectedTabName { get; set; }
        public string Source { get; set; }
    }
}
