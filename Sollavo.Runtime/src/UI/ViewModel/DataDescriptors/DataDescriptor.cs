using System;
using System.ComponentModel;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	/// <summary>
	/// Base for one labelled row in a diagnostic panel. Subclasses decide how the row is written
	/// for the clipboard.
	/// </summary>
	public abstract class DataDescriptor : INotifyPropertyChanged
	{
		#region Properties

		public string Description { get; protected set; }

		#endregion Properties

		#region Void Methods

		/// <summary>
		/// A null or blank formatString means the implementation's default layout.
		/// </summary>
		public abstract string ToClipboardFriendlyString(string formatString = null);

		#endregion Void Methods

		#region INotifyPropertyChanged Members

		/// <summary>
		/// This notifies those watching this View Model that a Property has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion INotifyPropertyChanged Members

		/// <summary>
		/// This triggers all watchers of this View Model to know that a property has changed.
		/// The caller provides the name of the property that changed using nameof().
		/// </summary>
		/// <param name="propertyName"></param>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
