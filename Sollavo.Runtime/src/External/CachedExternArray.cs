/*
 * Holds one named external array together with a table view over it. SetArray replaces both at
 * once, so Table wraps whichever array was set last, and both stay null until the first call.
 */
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.External
{
    public class CachedExternArray : IIdentifiable<string>
    {
        private readonly string _id;

        public CachedExternArray(string id)
        {
            _id = id;
        }

        public ITable Table { get; private set; }

        public ICellDataArrayBase Array { get; private set; }

        public string Id
        {
            get { return _id; }
        }

        public void SetArray(ICellDataArrayBase array)
        {
            Array = array;
            Table = new TableAdapter(array);
        }
    }
}
