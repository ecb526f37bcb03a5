/*
 * Looks up this machine's external address by fetching JSON from a configured web service and
 * turning it into a timestamped address and port. GetAddressInfo does the request and parsing; it
 * passes no HTTP failure on, but logs it and returns a loopback result instead.
 */
using System;
using System.Net;
using System.Reactive;
using System.Threading.Tasks;
using Gibraltar.Agent;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sollavo.Infrastructure.Identification
{
	[System.ComponentModel.Composition.Export(typeof(IExternalAddressResolver))]
	public class ExternalAddressResolver : IExternalAddressResolver
	{
		private readonly IHttpService _service;

		[System.ComponentModel.Composition.ImportingConstructor]
		public ExternalAddressResolver() : this(new HttpService())
		{
		}

		public ExternalAddressResolver(IHttpService service)
		{
			_service = service;
		}

		public async Task<Timestamped<ExternalAddressInfo>> GetTimestampedAddressInfoAsync()
		{
			var result = await GetAddressInfo(_service, Properties.Settings.Default.ResolveIpWebServiceUrl).ConfigureAwait(false);
			// IPAddress.Parse throws on a missing or malformed address string; the timestamp comes
			// from the service, not the local clock.
			return new Timestamped<ExternalAddressInfo>(new ExternalAddressInfo(IPAddress.Parse(result.IpAddress), result.Port), result.TimeStamp);
		}

		public static async Task<IpAddressRequestResult> GetAddressInfo(IHttpService service, string url)
		{
			var response = await service.RequestJsonAsync(url).ConfigureAwait(false);

			if (response.IsSuccess)
			{
				// AssumeUniversal makes timestamps sent without an offset be read as UTC rather
				// than local time.
				var dateConverter = new IsoDateTimeConverter
				{
					DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal
				};
				return JsonConvert.DeserializeObject<IpAddressRequestResult>(response.Content, dateConverter);
			}

			if (response.Exception != null)
			{
				Log.Error(response.Exception, "ExternalAddressResolver", "Exception occurred requesting IP Address", "Exception occurred requesting IP Address");
			}
			else
			{
				Log.Error("ExternalAddressResolver", $"Ip Address service returned status {response.Status}", response.Content);
			}

			// The failure result holds the loopback address, an empty port and the current UTC
			// time, so callers still get a usable value.
			return new IpAddressRequestResult
			{
				IpAddress = IPAddress.Loopback.ToString(),
				Port = String.Empty,
				TimeStamp = DateTimeOffset.UtcNow
			};
		}

		public class IpAddressRequestResult
		{
			public string IpAddress;
			public string Port;
			public DateTimeOffset TimeStamp;
			public bool IsPrivateIpAddress;
		}
	}
}
