using System.Collections.Generic;
using System.IO;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    /// <summary>
    /// Reads messages from a stream; the covariant T lets a derived-type provider stand in for a
    /// base-type one.
    /// </summary>
    public interface IMessageProvider<out T>
    {
        IEnumerable<T> GetMessages(Stream stream);
    }
}
