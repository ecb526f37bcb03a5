/*
 * Holds a return's name, capped by MaxLength, and raises a property-change notification whenever a
 * non-blank name is stored.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Sollavo.Core.Model;

namespace Sollavo.Taxes.Structure.Forms.Returns
{
	public class ReturnName : INotifyPropertyChanged
	{
		private string _name = String.Empty;

		public ReturnName() { }

		public ReturnName(string name)
		{
			Name = name;
		}

		public int MaxLength => 50;

		public string Name
		{
			get => _name;
			set
			{
				// Null, empty or whitespace-only values are ignored, keeping the previous name and
				// raising no notification.
				if (String.IsNullOrEmpty(value) || String.IsNullOrWhiteSpace(value)) return;
				_name = value.Left(MaxLength);
				ViewModelHelpers.Notify(PropertyChangedEvent, this, "Name");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Exposes the event's delegate so the setter can pass it to the helper.
		/// </summary>
		protected PropertyChangedEventHandler PropertyChangedEvent => PropertyChanged;
	}
}
