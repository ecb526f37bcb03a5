/*
 * Looks up existing return names that are similar to a given name.
 */
using System.Collections.Generic;

namespace Sollavo.Taxes
{
    public interface IReturnNameDirectory
    {
        IEnumerable<string> GetSimilarReturnNames(string name);
    }
}
