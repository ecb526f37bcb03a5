using System;
using System.Net;
using System.Reactive;
using Sollavo.Core.Extensions;

namespace Sollavo.Infrastructure.Identification
{
	/// <summary>
	/// Encapsulates and bundles some information that is used for user tracking.
	/// </summary>
	public class MachineInfo
	{
		/// <summary>
		/// A unique identifier for this machine
		/// </summary>
		public string DeviceId { get; }

		/// <summary>
		/// An external IP address of the machine.
		/// </summary>
		public IPAddress IpAddress { get; }

		/// <summary>
		/// The timestamp for the IP address information
		/// </summary>
		public DateTimeOffset IpTimeStamp { get; }

		/// <summary>
		/// The external port
		/// </summary>
		public string Port { get; }

		/// <summary>
		/// Used for the bare IP fallback, where no port is known, so Port is fixed to "0".
		/// </summary>
		public MachineInfo(string deviceId, Timestamped<IPAddress> timestampedAddress)
		{
			DeviceId = deviceId;
			IpAddress = timestampedAddress.Value;
			IpTimeStamp = timestampedAddress.Timestamp;
			Port = "0";
		}

		/// <summary>
		/// Port may be an empty string when the address service failed.
		/// </summary>
		public MachineInfo(string deviceId, Timestamped<ExternalAddressInfo> timestampedAddress)
		{
			DeviceId = deviceId;
			IpAddress = timestampedAddress.Value.IpAddress;
			IpTimeStamp = timestampedAddress.Timestamp;
			Port = timestampedAddress.Value.Port;
		}
	}
}
