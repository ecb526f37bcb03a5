// A stand-in for Loupe's Packager (library Gibraltar.Agent, which no registry here serves).
using System;
using System.Globalization;
using System.Net.Mail;
using System.Text;

namespace Gibraltar.Agent
{
    /// <summary>
    /// Sends the session's summary (start, state and message counts) by mail. The messages
    /// themselves went to the Trace listeners, so the mail carries the summary only.
    /// </summary>
    public sealed class Packager : IDisposable
    {
        private bool _disposed;

        public void SendEmail(SessionCriteria sessions, bool markAsRead, string emailSubject, string fromAddress,
            string destinationAddress, string serverAddress)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(Packager));
            }

            if (string.IsNullOrEmpty(destinationAddress))
            {
                throw new ArgumentNullException(nameof(destinationAddress));
            }

            if (string.IsNullOrEmpty(serverAddress))
            {
                throw new ArgumentNullException(nameof(serverAddress));
            }

            // markAsRead is ignored in this stub. In Loupe, true marks the sent sessions as read.
            // The sessions argument appears here only as text in the body.
            var body = new StringBuilder();
            body.AppendFormat(CultureInfo.InvariantCulture, "Sessions: {0}", sessions).AppendLine();
            body.AppendFormat(CultureInfo.InvariantCulture, "Started: {0:O}", Log.SessionStarted).AppendLine();
            body.AppendFormat(CultureInfo.InvariantCulture, "Status: {0}", Log.SessionStatus).AppendLine();
            foreach (LogMessageSeverity severity in new[] { LogMessageSeverity.Critical, LogMessageSeverity.Error, LogMessageSeverity.Warning, LogMessageSeverity.Information, LogMessageSeverity.Verbose })
            {
                body.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}", severity, Log.MessageCount(severity)).AppendLine();
            }

            using (var message = new MailMessage(string.IsNullOrEmpty(fromAddress) ? destinationAddress : fromAddress, destinationAddress,
                       emailSubject ?? "Session Package", body.ToString()))
            using (var client = new SmtpClient(serverAddress))
            {
                client.Send(message);
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
