/*
 * A process-wide static set of master names marked for full download. Names match
 * case-sensitively, adding a name twice has no effect, and no member here removes entries. Names
 * exposes the live set, not a copy.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public static class ObliteratedMasters
    {
        private static readonly HashSet<string> _names = new HashSet<string>();
        
        public static IEnumerable<string> Names { get { return _names; } }

        public static void MarkForFullDownload(string masterName)
        {
            _names.Add(masterName);
        }

        public static bool WasObliterated(string masterName)
        {
            return _names.Contains(masterName);
        }
    }
}
