/*
 * Uploads an incident message over FTP to a fixed server URL with stored credentials, and can
 * encrypt the bytes first. SendIncident builds the remote file name from the context, writes the
 * bytes with a STOR request and returns whether the upload succeeded.
 */
using System;
using System.Net;
using Sollavo.Core.Security;

namespace Sollavo.Core.Diagnostics
{
    public class DataManagerIncidentReporter : IIncidentReporter
    {
        private readonly string _url;
        private readonly string _userName;
        private readonly string _password;
        private readonly bool _useEncryption;

        public DataManagerIncidentReporter(string url, string userName, string password, bool useSimpleEncryption)
        {
            _url = url;
            _userName = userName;
            _password = password;
            _useEncryption = useSimpleEncryption;
        }

        public bool SendIncident(IncidentReporterContext context)
        {
            byte[] messageBytes = context.Message;
            if (_useEncryption)
            {
                messageBytes = SimpleEncrypt.Encrypt(context.Message);
            }

            // A missing incident number is replaced with "0" in the caller's own context object,
            // so the upload name never has an empty middle part.
            if (context.IncidentNumber.IsNullOrEmpty())
            {
                context.IncidentNumber = "0";
            }

            string destination = "{0}_{1}_{2}".FormatWith(context.ClientId, context.IncidentNumber, context.FileName);

            try
            {
                var request = (FtpWebRequest) WebRequest.Create(_url + @"/" + destination);

                request.Method = "STOR";
                request.Credentials = new NetworkCredential(_userName, _password);

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(messageBytes, 0, messageBytes.Length);
                }
            }
            catch (WebException)
            {
                // Only WebException becomes false; any other exception from the request reaches
                // the caller.
                return false;
            }

            return true;
        }
    }
}
