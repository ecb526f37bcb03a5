/*
 * Defines the event data that carries a created ILog, plus extension methods that give ILog one
 * call per level. Each level has three forms. The first takes a format provider and an argument
 * array, the second takes params arguments and passes null as the provider, and both go to
 * ILog.Write. The third takes an exception and goes to ILog.WriteException with the matching
 * LogEventType. Only the Error forms also set the log's HasError flag, and they set it before
 * writing. TimeAsInfo runs an action through Measure.Time and logs the elapsed time at Info.
 */
using System;
using System.Diagnostics;

namespace Sollavo.Core.Diagnostics
{
  /// <summary>
  /// Event data holding the ILog passed at construction; the setter is private, so handlers can
  /// read the log but not replace it.
  /// </summary>
  public class LogCreatedEventArgs : EventArgs
  {
    public LogCreatedEventArgs(ILog log)
    {
      Log = log;
    }

    public ILog Log { get; private set; }
  }

  public static class LogExtensions
  {
    public static void TimeAsInfo(this ILog log, string context, Action actionToMeasure)
    {
      // Measure.Time runs the action once inside a using block around a running stopwatch. This
      // Info entry is therefore written when the block exits, even when the action throws, for
      // example "Load: 120 ms" for context "Load" and 120 elapsed milliseconds.
      Measure.Time(actionToMeasure, sw => log.Info("{0}: {1} ms".FormatWith(context, sw.ElapsedMilliseconds)));
    }

    public static void Error(this ILog log, string message, IFormatProvider formatProvider, object[] properties)
    {
      // HasError is set before the write, so it records that an error was reported whether or not
      // the logger's configuration lets the entry through.
      log.HasError = true;
      log.Write(LogEventType.Error, message, formatProvider, properties);
    }

    public static void Error(this ILog log, string message, params object[] properties)
    {
      log.HasError = true;
      // Passing null as the format provider leaves the choice of culture to the ILog
      // implementation.
      log.Write(LogEventType.Error, message, null, properties);
    }

    public static void ErrorException(this ILog log, string message, Exception ex)
    {
      log.HasError = true;
      // Exception errors set HasError as well, so all three Error forms mark the log the same way.
      log.WriteException(LogEventType.Error, message, ex);
    }

    public static void Warn(this ILog log, string message, IFormatProvider formatProvider, object[] properties)
    {
      log.Write(LogEventType.Warn, message, formatProvider, properties);
    }

    public static void Warn(this ILog log, string message, params object[] properties)
    {
      log.Write(LogEventType.Warn, message, null, properties);
    }

    public static void WarnException(this ILog log, string message, Exception ex)
    {
      log.WriteException(LogEventType.Warn, message, ex);
    }

    public static void Info(this ILog log, string message, IFormatProvider formatProvider, object[] properties)
    {
      log.Write(LogEventType.Info, message, formatProvider, properties);
    }

    public static void Info(this ILog log, string message, params object[] properties)
    {
      log.Write(LogEventType.Info, message, null, properties);
    }

    public static void InfoException(this ILog log, string message, Exception ex)
    {
      log.WriteException(LogEventType.Info, message, ex);
    }

    public static void Debug(this ILog log, string message, IFormatProvider formatProvider, object[] properties)
    {
      log.Write(LogEventType.Debug, message, formatProvider, properties);
    }

    public static void Debug(this ILog log, string message, params object[] properties)
    {
      log.Write(LogEventType.Debug, message, null, properties);
    }

    public static void DebugException(this ILog log, string message, Exception ex)
    {
      log.WriteException(LogEventType.Debug, message, ex);
    }

    public static void Trace(this ILog log, string message, IFormatProvider formatProvider, object[] properties)
    {
      log.Write(LogEventType.Trace, message, formatProvider, properties);
    }

    public static void Trace(this ILog log, string message, params object[] properties)
    {
      log.Write(LogEventType.Trace, message, null, properties);
    }

    public static void TraceException(this ILog log, string message, Exception ex)
    {
      log.WriteException(LogEventType.Trace, message, ex);
    }
  }
}
