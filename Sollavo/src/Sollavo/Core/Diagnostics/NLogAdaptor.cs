/*
 * Implements ILog over an NLog Logger obtained by name. Each LogEventType maps to the NLog level
 * of the same name. Messages go out as NLog events built with the caller's format provider and
 * arguments, and exceptions use NLog's exception overload. HasError is an ordinary settable flag
 * that only callers change.
 */
using System;
using NLog;

namespace Sollavo.Core.Diagnostics
{
  internal class NLogAdaptor : ILog
  {
    private readonly Logger _logger;

    public NLogAdaptor(string name)
    {
      _logger = LogManager.GetLogger(name);
    }

    public string Name
    {
      get { return _logger.Name; }
    }

    public bool HasError { get; set; }

    public void Write(LogEventType severity, string message, IFormatProvider formatProvider, object[] args)
    {
      var eventInfo = GetEventInfo(severity, message, formatProvider, args);
      _logger.Log(eventInfo);
    }

    public void WriteException(LogEventType severity, string message, Exception ex)
    {
      // An empty argument array is passed, so the message is logged with no placeholder arguments
      // alongside the exception.
      _logger.Log(ConvertEventType(severity), ex, message, new object[0]);
    }

    public bool IsEnabled(LogEventType severity)
    {
      return _logger.IsEnabled(ConvertEventType(severity));
    }

    public bool IsErrorEnabled
    {
      get { return IsEnabled(LogEventType.Error); }
    }

    public bool IsWarnEnabled
    {
      get { return IsEnabled(LogEventType.Warn); }
    }

    public bool IsInfoEnabled
    {
      get { return IsEnabled(LogEventType.Info); }
    }

    public bool IsDebugEnabled
    {
      get { return IsEnabled(LogEventType.Debug); }
    }

    public bool IsTraceEnabled
    {
      get { return IsEnabled(LogEventType.Trace); }
    }

    public IScopedLog CreateScope(string scopeName, LogEventType severity = LogEventType.Trace)
    {
      // Scoped logs are created through LogFactory under this logger's name, with Trace as the
      // default severity.
      return LogFactory.CreateScope(_logger.Name, scopeName, severity);
    }

    private LogEventInfo GetEventInfo(LogEventType severity, string message, IFormatProvider formatProvider, object[] args)
    {
      return LogEventInfo.Create(ConvertEventType(severity), Name, formatProvider, message, args);
    }

    private static LogLevel ConvertEventType(LogEventType eventType)
    {
      // Any value outside the five listed levels is logged at Info.
      switch (eventType)
      {
        case LogEventType.Error:
          return LogLevel.Error;
        case LogEventType.Warn:
          return LogLevel.Warn;
        case LogEventType.Info:
          return LogLevel.Info;
        case LogEventType.Debug:
          return LogLevel.Debug;
        case LogEventType.Trace:
          return LogLevel.Trace;
        default:
          return LogLevel.Info;
      }
    }
  }
}
