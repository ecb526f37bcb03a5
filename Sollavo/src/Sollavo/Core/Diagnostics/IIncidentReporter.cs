namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// Sends one incident; false when it could not be delivered.
    /// </summary>
    public interface IIncidentReporter
    {
        bool SendIncident(IncidentReporterContext context);
    }
}
