/*
 * A recursive tree node: each group has a Concat string, a Dynamic LINQ text and child groups,
 * which start as an empty list.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Linq
{
    public class GroupQuery
    {
        public GroupQuery()
        {
            Groups = new List<GroupQuery>();
        }

        public string Concat { get; set; }
        public string DynamicLinq { get; set; }
        public List<GroupQuery> Groups { get; set; }

    }
}
