/*
 * Writes log messages and metric data using Gibraltar.Agent types. The two message overloads
 * locate the message source differently: one takes a count of stack frames to skip, the other an
 * explicit source provider and user name.
 */
using Gibraltar.Agent;

namespace Sollavo.Core.Diagnostics.Metrics
{
    public interface IEventMetricService
    {
        void Write(LogMessageSeverity severity, string logSystem, int skipFrames, System.Exception exception, LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args);
        void Write(LogMessageSeverity severity, string logSystem, IMessageSourceProvider sourceProvider, string userName, System.Exception exception, LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args);
        void Write(object metricData);
    }
}
