/*
 * Wraps a print device for data binding, turning its queue status into a ready flag and a display
 * string and keeping both current. The constructor subscribes to the device's StatusChanged event.
 * Each such event, like each assignment of PrintDevice, reruns SetPrinterStatus, which pushes new
 * IsReady and StatusText values through their notifying setters. Dispose detaches the handler and
 * clears the device.
 */
using System;
using System.ComponentModel;
using System.Printing;
using Sollavo.Core.Model;

namespace Sollavo.Runtime.Printing.Models
{
	public class PrintDeviceItem : INotifyPropertyChanged, IDisposable
	{
		private IPrintDevice _printDevice;
		private string _statusText;
		private bool _isReady;
		private bool _disposed;

		//====================================================================================================
		//====================================================================================================
		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		//====================================================================================================
		//====================================================================================================
		#region Properties

		public bool IsReady
		{
			get { return _isReady; }
			set
			{
				_isReady = value;
				ViewModelHelpers.Notify(PropertyChanged, this, "IsReady");
			}
		}

		public string StatusText
		{
			get { return _statusText; }
			set
			{
				_statusText = value;
				ViewModelHelpers.Notify(PropertyChanged, this, "StatusText");
			}
		}

		public IPrintDevice PrintDevice
		{
			get { return _printDevice; }
			set
			{
				_printDevice = value;
				// Status is refreshed before the PrintDevice notification, so listeners already
				// see matching IsReady and StatusText values; a null device gives false and an
				// empty string.
				SetPrinterStatus();
				ViewModelHelpers.Notify(PropertyChanged, this, "PrintDevice");
			}
		}

		#endregion

		//====================================================================================================
		//====================================================================================================
		#region Constructor

		public PrintDeviceItem(IPrintDevice printDevice)
		{
			// The setter already refreshes status here; the device must not be null, since the
			// next line subscribes to its event.
			PrintDevice = printDevice;
			PrintDevice.StatusChanged += OnPrintDeviceStatusChanged;
			SetPrinterStatus();
			_disposed = false;
		}

		/// <summary>
		/// Runs only if Dispose was never called, and passes false so the event handler and fields
		/// are left untouched.
		/// </summary>
		~PrintDeviceItem()
		{
			Dispose(false);
		}

		#endregion

		//====================================================================================================
		//====================================================================================================
		#region Methods

		private void OnPrintDeviceStatusChanged(object sender, EventArgs e)
		{
			SetPrinterStatus();
		}

		public void SetPrinterStatus()
		{
			IsReady = IsStatusReady();
			StatusText = GetStatusText();
		}

		public bool IsStatusReady()
		{
			if (PrintDevice == null) { return false; }

			// Status is compared for equality with single values, so a combined flags value such
			// as Printing | TonerLow matches none of them and gives false; Paused and PaperOut
			// still count as ready.
			return (PrintDevice.Status == PrintQueueStatus.None
				|| PrintDevice.Status == PrintQueueStatus.TonerLow
				|| PrintDevice.Status == PrintQueueStatus.PendingDeletion
				|| PrintDevice.Status == PrintQueueStatus.Waiting
				|| PrintDevice.Status == PrintQueueStatus.Initializing
				|| PrintDevice.Status == PrintQueueStatus.IOActive
				|| PrintDevice.Status == PrintQueueStatus.Printing
				|| PrintDevice.Status == PrintQueueStatus.Paused
				|| PrintDevice.Status == PrintQueueStatus.ManualFeed
				|| PrintDevice.Status == PrintQueueStatus.UserIntervention
				|| PrintDevice.Status == PrintQueueStatus.PaperOut
				|| PrintDevice.Status == PrintQueueStatus.WarmingUp
				|| PrintDevice.Status == PrintQueueStatus.PowerSave);
		}

		public string GetStatusText()
		{
			if (PrintDevice == null) { return string.Empty; }

			// The cases match the statuses IsStatusReady accepts, so anything it rejects,
			// including combined flags, shows "Error".
			switch (PrintDevice.Status)
			{
				case PrintQueueStatus.None:
					return "Ready";
				case PrintQueueStatus.TonerLow:
					return "Toner is low";
				case PrintQueueStatus.PendingDeletion:
					return "Pending to delete";
				case PrintQueueStatus.Waiting:
					return "Waiting for print job";
				case PrintQueueStatus.Initializing:
					return "Initializing";
				case PrintQueueStatus.IOActive:
					return "Connected to print server";
				case PrintQueueStatus.Printing:
					return "Currently printing";
				case PrintQueueStatus.Paused:
					return "Print queue paused";
				case PrintQueueStatus.ManualFeed:
					return "Needs print media inserted";
				case PrintQueueStatus.UserIntervention:
					return "Needs user intervention";
				case PrintQueueStatus.PaperOut:
					return "Out of paper";
				case PrintQueueStatus.WarmingUp:
					return "Warming up";
				case PrintQueueStatus.PowerSave:
					return "In power save mode";
				default:
					return "Error";
			}
		}

		#endregion

		//====================================================================================================
		//====================================================================================================
		#region Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (_disposed) { return; }

			if (disposing)
			{
				PrintDevice.StatusChanged -= OnPrintDeviceStatusChanged;

				// Going through the setter sets IsReady to false and StatusText to empty, with
				// notifications; the next line then nulls the text field again without one.
				PrintDevice = null;
				_statusText = null;
			}

			// Set on both paths, so a repeated Dispose or a later finalizer does nothing.
			_disposed = true;
		}

		#endregion
	}
}
