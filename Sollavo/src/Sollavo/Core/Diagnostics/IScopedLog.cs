using System;

namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// A log for one timed scope; disposing it ends the scope.
    /// </summary>
    public interface IScopedLog : ILog, IDisposable
    {
    }
}
