/*
 * Keeps a current MachineInfo built from the device id, read once at construction, and an IP
 * address fetched from the resolver. An Rx sequence runs one lookup at once and then one every
 * UpdateInterval. Each result goes through the private Current setter, which stores it and raises
 * it on Changed. Failed lookups are logged and replaced by a loopback address, so the sequence
 * keeps running.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Infrastructure.Identification
{
	/// <summary>
	/// Provides information about the machine and user that can be used for tracking the source of identity providing sources.
	/// </summary>
	[Export(typeof(IMachineInfoProvider))]
	public class MachineInfoProvider : IMachineInfoProvider
	{
		public static readonly TimeSpan UpdateInterval = Properties.Settings.Default.IpAddressUpdateInterval;
		private static readonly ILog Logger = LogFactory.Create(LogTypes.Security);
		/// <summary>
		/// A plain Subject keeps no history: subscribers to Changed see only updates raised after
		/// they subscribe, so they should read Current for the latest value.
		/// </summary>
		private readonly Subject<MachineInfo> _changed;
		private MachineInfo _current;
		[ImportingConstructor]
		public MachineInfoProvider(IDeviceIdProvider idProvider, IIpResolver resolver) : this(idProvider, resolver, Scheduler.Default)
		{
		}

		public MachineInfoProvider(IDeviceIdProvider idProvider, IIpResolver resolver, IScheduler scheduler)
		{
			var deviceId = idProvider.GetUuid();
			_changed = new Subject<MachineInfo>();

			// The single leading value makes the first lookup run without waiting a full interval.
			Observable.Repeat(0L,1)
				.Concat(Observable.Interval(UpdateInterval, scheduler))
				.Select(i =>
				{
					try
					{
						return resolver.GetTimestampedIpAddressAsync().Result;
					}
#pragma warning disable CC0004 // Catch block cannot be empty
					catch (Exception ex)
					{
#pragma warning disable CC0003 // Catch-all handlers should log an exception to aid debugging and supportability
						Logger.ErrorException("Failed to obtain user's ip address", ex);
#pragma warning restore CC0003 // Catch-all handlers should log an exception to aid debugging and supportability
						return GetFailureAddress();
					}
#pragma warning restore CC0004 // Catch block cannot be empty
				})
				.Subscribe(ip => Current = new MachineInfo(deviceId, ip));
		}

		public IObservable<MachineInfo> Changed => _changed;


		public MachineInfo Current
		{
			get { return _current; }
			private set
			{
				_current = value;
				_changed.OnNext(value);
			}
		}

		private Timestamped<IPAddress> GetFailureAddress()
		{
			return new Timestamped<IPAddress>(IPAddress.Parse("127.0.0.1"), DateTimeOffset.Now);
		}
	}
}
