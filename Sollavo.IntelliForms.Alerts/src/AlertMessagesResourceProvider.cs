/*
 * Downloads the alert XML through the versioned web resource base, pointing it at an HTTPS address
 * built from the product year and the given resource name.
 */
using Sollavo.Runtime.Download;
using Sollavo.Runtime.VersionedResources;
using System.Collections.Generic;
using System.Globalization;

namespace Sollavo.Intelliforms.Alerts
{
    public class AlertMessagesResourceProvider : XmlVersionedWebResourceProvider
    {
        private const string Protocol = "https";

        public AlertMessagesResourceProvider(string folderName, string versionFileName, string resourceName, IServerInfo serverInfo, int timeout): base(1000)
        {
            var server = serverInfo.Server(IntelliForms.Infrastructure.ApplicationConstants.ProductYear.ToString(CultureInfo.InvariantCulture), Protocol);
            // The server string is joined directly to "IF/Alerts/" with no separator added, so
            // resourceName "Alert.xml" gives the server string followed by "IF/Alerts/Alert.xml".
            var resourceUri = string.Format("{0}IF/Alerts/{1}", server, resourceName);
            this.InitializeProvider(folderName, versionFileName, resourceUri, timeout, new List<IVersionedResourceAttribute>(), null);
        }
    }
}
