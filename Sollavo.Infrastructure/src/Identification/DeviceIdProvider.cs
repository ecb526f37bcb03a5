using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Sollavo.Infrastructure.Identification
{
	/// <summary>
	/// Provices a unique machine identifier that is <b>supposed</b> to stay the same
	/// even when the computer is rebooted and is <b>supposed</b> not to change if the
	/// operating system is reinstalled
	/// </summary>
	[Export(typeof(IDeviceIdProvider))]
	public class DeviceIdProvider : IDeviceIdProvider
	{
		/// <summary>
		/// Returned whenever hardware data cannot be read or is blank, so every failing machine
		/// shares this one identifier.
		/// </summary>
		public const string FailedDeviceId = "6c9b1a35775087dbdb8a6d25eca509c7f6c27838";


		private readonly SystemInfo _sysInfoProvider;

		public DeviceIdProvider() : this(new SystemInfo())
		{
		}

		public DeviceIdProvider(SystemInfo sysInfoProvider)
		{
			_sysInfoProvider = sysInfoProvider;
		}

		/// <summary>
		/// Returns a unique machine identifier
		/// </summary>
		public virtual string GetUuid()
		{
			try
			{
				var driveId = _sysInfoProvider.GetDriveId();
				// The product UUID and drive id are joined into one string before hashing, so a
				// change to either gives a new identifier.
				return GenerateHash(_sysInfoProvider.GetComputerSystemProductUuid() + driveId);
			}
			catch (Exception ex)
			{
				// Any failure is logged and turned into FailedDeviceId, so GetUuid never throws.
				Gibraltar.Agent.Log.Warning(ex, "Sollavo.Taxes.Efile.Comms.DeviceIdProvider", null, null);
				return FailedDeviceId;
			}
		}

		private static string GenerateHash(string data)
		{
			if (string.IsNullOrWhiteSpace(data))
			{
				return FailedDeviceId;
			}

			using (var sha1 = new SHA1Managed())
			{
				// SHA-1 gives 20 bytes, written as 40 lowercase hex characters; a byte of 0x0A
				// becomes "0a".
				return ByteArrayToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(data)));
			}
		}

		// From http://stackoverflow.com/questions/311165/how-do-you-convert-byte-array-to-hexadecimal-string-and-vice-versa
		private static string ByteArrayToString(ICollection<byte> ba)
		{
			var hex = new StringBuilder(ba.Count * 2);
			foreach (byte b in ba)
				hex.AppendFormat("{0:x2}", b);
			return hex.ToString();
		}
	}
}
