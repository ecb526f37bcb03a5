/*
 * A list of data path strings that can be added to and removed from, and that raises
 * property-change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Sollavo.IntelliForms.Infrastructure.Storage
{
    public interface IDataPathRepository : INotifyPropertyChanged
    {
        IEnumerable<string> Items { get; }
        void Store(string item);
        void Remove(string item);
    }
}
