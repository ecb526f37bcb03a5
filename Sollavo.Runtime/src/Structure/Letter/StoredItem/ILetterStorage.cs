/*
 * Loads and saves letters as byte arrays under string names, and lists those names.
 */
using Sollavo.Core;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Letter.StoredItem
{
    public interface ILetterStorage
    {
        byte[] Load(string name);
        void Save(string name, byte[] data);
        IEnumerable<string> GetNames();
    }
}
