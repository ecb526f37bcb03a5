namespace SOLLAVO.Core.BR
{
    /// <summary>One field that a query selects: its name and the dynamic LINQ that computes it
    /// (null for a stored column).</summary>
    public class SelectedField
    {
        public string Name { get; set; }
        public string Linq { get; set; }
    }
}
