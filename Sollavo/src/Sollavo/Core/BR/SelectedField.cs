namespace SOLLAVO.Core.BR
{
    /// <summary>One field that a query selects: its name and the dynamic LINQ that computes it
    /// (null for a stored column).</summary>
    public class SelectedField
    {
        public string Name { get; set; }
        public string Linq { get; set; }

        /// <summary>True when Linq is used as it is, without the "it." prefix.</summary>
        public bool PreventPrefix { get; set; }
    }
}

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>The same selected field, under the name that some Security BR classes use.</summary>
    public class SelectedField : SOLLAVO.Core.BR.SelectedField
    {
    }
}
