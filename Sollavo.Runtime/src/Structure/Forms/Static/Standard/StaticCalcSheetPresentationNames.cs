/*
 * Keeps an ordered list of presentation names that is allocated only on the first Add; until then
 * Count is 0 and Names is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    public class StaticCalcSheetPresentationNames : IStaticCalcSheetPresentationNames
    {
        private List<string> _names;


        public int Count
        {
            get
            {
                return _names == null ? 0 : _names.Count;
            }
        }


        public IEnumerable<string> Names
        {
            get
            {
                return _names ?? Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Names are appended as given, so duplicates and nulls are kept.
        /// </summary>
        public void Add(string name)
        {
            if (_names == null)
                _names = new List<string>();
            _names.Add(name);
        }
    }
}
