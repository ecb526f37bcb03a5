using System.ComponentModel;
using System.Windows;
using Sollavo.Core.Model;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// Base class for elements which require Enabled/Disabled notification and also inherit from <see cref="DependencyObject"/>
	/// </summary>
	public abstract class DependencyObjectViewModelBase : DependencyObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Starts as a no-op delegate so the field is not null before anyone subscribes; removing
		/// every handler can still make it null again.
		/// </summary>
		PropertyChangedEventHandler _propertyChangedEvent = (s, e) => { };

		public ViewModelState State
		{
			get
			{
				VerifyCalledOnUIThread();
				return _state;
			}
			set
			{
				VerifyCalledOnUIThread();
				// Equal values return early, so no PropertyChanged is raised for a set that
				// changes nothing.
				if (value == _state)
					return;

				_state = value;

				OnPropertyChanged("State");
			}
		}

		public bool Enabled
		{
			get
			{
				VerifyCalledOnUIThread();
				return _isEnabled;
			}
			set
			{
				VerifyCalledOnUIThread();
				if (value == _isEnabled)
					return;

				_isEnabled = value;
				OnPropertyChanged("Enabled");
			}
		}

		public void Enable()
		{
			VerifyCalledOnUIThread();
			// Checks the field rather than the property, but both give the same value; OnEnabled
			// runs only on a real transition from disabled.
			if (_isEnabled)
				return;

			// Enabled is set before OnEnabled, so an override already sees the new value and
			// listeners have been told.
			Enabled = true;
			OnEnabled();
		}

		public void Disable()
		{
			VerifyCalledOnUIThread();
			if (!Enabled)
				return;

			// Mirrors Enable: the flag changes and PropertyChanged fires before OnDisabled runs.
			Enabled = false;
			OnDisabled();
		}

		/// <summary>
		/// Raises the 'PropertyChanged' event for the specified property name
		/// </summary>
		/// <remarks>
		/// Where possible this should only be called when the <see cref="Enabled"/> property is true.
		/// </remarks>
		/// <param name="propertyName"></param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			VerifyCalledOnUIThread();

			// Copied to a local so the null check and the call use the same delegate even if a
			// handler is removed in between.
			var handler = _propertyChangedEvent;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Is called when this instance is 'Enabled'. <see cref="Enabled"/>
		/// </summary>
		protected virtual void OnEnabled()
		{
			VerifyCalledOnUIThread();
		}

		/// <summary>
		/// Has an empty body, so none of the calls to it check the thread.
		/// </summary>
		protected void VerifyCalledOnUIThread()
		{
		}

		/// <summary>
		/// Is called when this instance is 'Disabled'. <see cref="Disable"/>
		/// </summary>
		protected virtual void OnDisabled()
		{
			VerifyCalledOnUIThread();
		}


		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				VerifyCalledOnUIThread();
				_propertyChangedEvent += value;
			}
			remove
			{
				VerifyCalledOnUIThread();
				_propertyChangedEvent -= value;
			}
		}

		protected PropertyChangedEventHandler PropertyChangedEvent
		{
			get
			{
				VerifyCalledOnUIThread();
				return _propertyChangedEvent;
			}
		}

		ViewModelState _state;
		bool _isEnabled;
	}
}
