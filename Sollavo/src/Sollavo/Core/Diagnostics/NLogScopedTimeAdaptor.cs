/*
 * A named logger that is also a timed scope. Construction starts a stopwatch, and Dispose writes
 * one entry at the chosen severity, such as "Scope:Load - Duration: 120 ms", through the inherited
 * Write.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Diagnostics
{
  internal sealed class NLogScopedTimeAdaptor : NLogAdaptor, IScopedLog
  {
    private readonly string _scopeName;
    private readonly LogEventType _severity;
    private readonly Stopwatch _watch;
    private bool _disposed;

    public NLogScopedTimeAdaptor(string logName, string scopeName, LogEventType severity)
      : base(logName)
    {
      _scopeName = scopeName;
      _severity = severity;
      _watch = new Stopwatch();
      _watch.Start();
    }

    ~NLogScopedTimeAdaptor()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The finalizer passes false, so a scope that is never disposed explicitly writes nothing; the
    /// flag stops a second Dispose from writing again.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (_disposed == false)
      {
        if (disposing)
        {
          if (_watch != null)
          {
            _watch.Stop();
            var output = string.Format("Scope:{0} - Duration: {1} ms", _scopeName, _watch.ElapsedMilliseconds);
            Write(_severity, output, null, new object[0]);
          }
        }
      }
      _disposed = true;
    }
  }
}
