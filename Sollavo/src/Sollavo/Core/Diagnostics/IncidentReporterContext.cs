/*
 * Carries the payload and the naming parts that an incident reporter needs to upload one message.
 */
namespace Sollavo.Core.Diagnostics
{
    public class IncidentReporterContext
    {
        #region Properties

        public byte[] Message { get; set; }
        public string FileName { get; set; }
        public string ClientId { get; set; }
        public string IncidentNumber { get; set; }

        #endregion
    }
}
