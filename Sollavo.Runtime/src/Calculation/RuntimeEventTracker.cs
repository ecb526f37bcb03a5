/*
 * Collects runtime events whose type passes the mask from the dev-mode preferences and appends
 * each one as a quoted row to the file set there. RecordEvent logs an event that has already
 * happened. TrackEvent starts timing and returns a disposable; disposing it stops the timer and
 * writes the row.
 */
namespace Sollavo.Runtime.Calculation
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Sollavo.Core;
	using Sollavo.Core.Serialization;

	public class RuntimeEventTracker : IRuntimeEventTracker
	{
		private const string DateFormat = "yyyy.MM.dd HH:mm:ss.fff";

		/// <summary>
		/// Read from the preferences on every access, so a change there applies to the next event.
		/// </summary>
		public RuntimeEventType EventMask
		{
			get
			{
				return RuntimeDevModePreferences.RuntimeMetricsEventMask;
			}
		}

		public string RecordLocation
		{
			get
			{
				return RuntimeDevModePreferences.RuntimeMetricsRecordLocation;
			}
		}

		public IEnumerable<RuntimeEvent> Events { get { return _events; } }

		/// <summary>
		/// The row is written whether or not the mask admits the event; only the in-memory list
		/// depends on the mask.
		/// </summary>
		public void RecordEvent(RuntimeEvent rtEvent)
		{
			AddEvent(rtEvent);
			WriteEvent(rtEvent);
		}

		/// <summary>
		/// Events the mask rejects get Disposable.Empty and are never started.
		/// </summary>
		public IDisposable TrackEvent(RuntimeEvent rtEvent)
		{
			if (!AddEvent(rtEvent))
			{
				return System.Reactive.Disposables.Disposable.Empty;
			}

			rtEvent.Start();

			return System.Reactive.Disposables.Disposable.Create(() => StopTracking(rtEvent));
		}

		private void StopTracking(RuntimeEvent rtEvent)
		{
			rtEvent.Stop();
			WriteEvent(rtEvent);
		}

		private bool AddEvent(RuntimeEvent rtEvent)
		{
			// Every bit of the event's type must be in the mask. For example, with mask A|B, type
			// A passes, while type A|C fails because the C bit is missing.
			if ((EventMask & rtEvent.EventType) != rtEvent.EventType)
			{
				return false;
			}

			_events.Add(rtEvent);
			return true;
		}

		private void WriteEvent(RuntimeEvent rtEvent)
		{
			// An empty or whitespace location turns off file output.
			if (RecordLocation.IsNullOrWhiteSpace())
			{
				return;
			}

			try
			{
				var rowData = GetEventInfo(rtEvent);

				// Opens the file in append mode for each event, so every row ends up after the
				// earlier ones; any exception here is swallowed.
				using (var writer = new StreamWriter(RecordLocation, true))
				{
					writer.WriteQuotedLine(rowData.Select(x => x.ToString()));
				}
			}
			catch
			{
				// we don't care if we fail to write this data
			}
		}

		/// <summary>
		/// Column order of each row: run time, event details, then timing and machine information.
		/// </summary>
		private IEnumerable<object> GetEventInfo(RuntimeEvent rtEvent)
		{
			yield return AppRunDate.ToString(DateFormat);
			yield return rtEvent.Id;
			yield return rtEvent.EventType;
			yield return rtEvent.Context;
			yield return rtEvent.Message;
			yield return rtEvent.Duration.TotalMilliseconds;
			yield return rtEvent.StartTime.ToString(DateFormat);
			yield return rtEvent.StopTime.ToString(DateFormat);
			yield return Environment.MachineName;
			yield return Environment.OSVersion;
			yield return Environment.ProcessorCount;
			yield return Environment.Is64BitOperatingSystem;
			yield return Environment.Version;
		}

		private readonly List<RuntimeEvent> _events = new List<RuntimeEvent>();
		/// <summary>
		/// Taken once per process when the type is initialised, so every row from one run carries
		/// the same run time.
		/// </summary>
		private static readonly DateTime AppRunDate = DateTime.Now;
	}
}
