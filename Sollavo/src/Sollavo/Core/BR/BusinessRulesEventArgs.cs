using System;
using System.Collections.Generic;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.BR
{
    /// <summary>
    /// Passed to a BR's virtual hooks around a query or a change: the item(s), the request, the
    /// filter being built, and what a hook adds to the query (computed fields, free-text search,
    /// includes). A hook that sets Cancel (or ReplaceResult) makes Items the result.
    /// </summary>
    public class BusinessRulesEventArgs<T> : EventArgs
    {
        public BusinessRulesEventArgs()
        {
            ComputedFields = new List<SelectedField>();
            FreeSearchQueries = new List<string>();
        }

        public T Item { get; set; }
        public List<T> Items { get; set; }
        public ContextRequest ContextRequest { get; set; }
        public bool Cancel { get; set; }
        public bool ReplaceResult { get; set; }
        public bool PreventPartialPropagate { get; set; }
        public int CountResult { get; set; }
        public SOLLAVO.Core.Linq.Filter Filter { get; set; }
        public string FilterExpressionString { get; set; }
        public string StringIncludes { get; set; }

        /// <summary>Set when the items already carry their computed fields.</summary>
        public bool IncludingComputedLinq { get; set; }

        /// <summary>Computed fields (name, dynamic LINQ over the item) set on every result item.</summary>
        public List<SelectedField> ComputedFields { get; private set; }

        /// <summary>Filters that a free-text search adds to the query.</summary>
        public List<string> FreeSearchQueries { get; private set; }

        public void SetQueryComputedField(string name, string linq)
        {
            ComputedFields.RemoveAll(p => p.Name == name);
            ComputedFields.Add(new SelectedField() { Name = name, Linq = linq });
        }

        public void IncludeComputedField(string name, string linq)
        {
            SetQueryComputedField(name, linq);
        }

        public void AddQueryToFreeSearch(string query)
        {
            FreeSearchQueries.Add(query);
        }
    }
}
