/*
 * Five log levels, Error through Trace, numbered 0 to 4.
 */
namespace Sollavo.Core.Diagnostics
{
    public enum LogEventType
    {
        Error, Warn, Info, Debug, Trace
    }
}
