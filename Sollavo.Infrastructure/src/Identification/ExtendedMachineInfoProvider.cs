/*
 * Supplies a machine info value, made of the device id and the external address, that is refreshed
 * on a timer and cached. The device id is read once in the constructor. A published Rx interval
 * calls the address resolver every UpdateInterval, stores each result in _current and pushes it to
 * Changed subscribers. Dispose stops the timer.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Net;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Infrastructure.Identification
{
	public class ExtendedMachineInfoProvider : IMachineInfoProvider, IDisposable
	{
		public static readonly TimeSpan UpdateInterval = Properties.Settings.Default.IpAddressUpdateInterval;
		private static readonly ILog Logger = LogFactory.Create(LogTypes.Security);
		private readonly string _deviceId;
		private readonly IExternalAddressResolver _resolver;
		private readonly IDisposable _connection;

		public IObservable<MachineInfo> Changed { get; }
		private MachineInfo _current;

		/// <summary>
		/// Before the first tick _current is null, so the first read blocks on the resolver; later
		/// ticks overwrite the cached value.
		/// </summary>
		public MachineInfo Current => _current ?? (_current = ConvertToMachineInfo(_deviceId, _resolver));

		public ExtendedMachineInfoProvider(IDeviceIdProvider idProvider, IExternalAddressResolver resolver) : this(idProvider, resolver, Scheduler.Default)
		{
		}

		public ExtendedMachineInfoProvider(IDeviceIdProvider idProvider, IExternalAddressResolver resolver, IScheduler scheduler)
		{
			_deviceId = idProvider.GetUuid();
			_resolver = resolver;

			// Publish plus Connect makes the timer hot: it starts here, the first tick comes one
			// UpdateInterval later, and each tick runs one lookup however many subscribe.
			var machineInfo = Observable.Interval(UpdateInterval, scheduler)
				.Select(i => _current = ConvertToMachineInfo(_deviceId, _resolver))
				.Publish();

			Changed = machineInfo;
			_connection = machineInfo.Connect();
		}

		private static MachineInfo ConvertToMachineInfo(string deviceId, IExternalAddressResolver resolver)
		{
			try
			{
				return new MachineInfo(deviceId, resolver.GetTimestampedAddressInfoAsync().Result);
			}
#pragma warning disable CC0004 // Catch block cannot be empty
			catch (Exception ex)
			{
#pragma warning disable CC0003 // Catch-all handlers should log an exception to aid debugging and supportability
				Logger.ErrorException("Failed to obtain user's ip address", ex);
#pragma warning restore CC0003 // Catch-all handlers should log an exception to aid debugging and supportability
				// The fallback uses loopback stamped with local now; this MachineInfo constructor
				// sets Port to "0".
				return new MachineInfo(deviceId, new Timestamped<IPAddress>(IPAddress.Parse("127.0.0.1"), DateTimeOffset.Now));
			}
#pragma warning restore CC0004 // Catch block cannot be empty
		}

		public void Dispose()
		{
			_connection?.Dispose();
		}
	}
}
