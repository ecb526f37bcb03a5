/*
 * A plain data holder that pairs an Id string with a filter text.
 */
using System;

namespace SOLLAVO.Core.Linq
{
    public class FilterPart
    {
        public String Id { get; set; }
        public String FilterText { get; set; }

        public FilterPart()
        {

        }
    }
}
