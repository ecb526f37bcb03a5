/*
 * Holds one external IP address and its port, kept as text, both fixed at construction.
 */
using System.Net;

namespace Sollavo.Infrastructure.Identification
{
	public class ExternalAddressInfo
	{
		public IPAddress IpAddress { get; private set; }
		public string Port { get; private set; }

		public ExternalAddressInfo(IPAddress ipAddress, string port)
		{
			IpAddress = ipAddress;
			Port = port;
		}
	}
}
