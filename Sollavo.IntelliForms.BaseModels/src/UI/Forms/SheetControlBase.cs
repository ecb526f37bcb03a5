using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	///<summary>
	/// Base of the controls that show a sheet of a form in the Tax Manager view. The view sets Zoom
	/// and then calls ZoomControl, puts the focus on the sheet with FocusSheet and disposes the
	/// control when it is replaced.
	///</summary>
	public abstract class SheetControlBase : UserControl, INotifyPropertyChanged, IDisposable
	{
		private double _zoom = 1.0;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Scale of the sheet; 1 shows it at its own size. Applied by ZoomControl.
		/// </summary>
		public double Zoom
		{
			get { return this._zoom; }
			set
			{
				if (this._zoom == value)
					return;
				this._zoom = value;
				OnPropertyChanged("Zoom");
			}
		}

		/// <summary>
		/// The sheet shown, or null.
		/// </summary>
		public abstract IfSheetViewModel Sheet { get; }

		/// <summary>
		/// The cell shown as selected; null clears the selection.
		/// </summary>
		public abstract Sollavo.Runtime.Structure.Forms.ICell ActiveCell { get; set; }

		public virtual void FocusSheet()
		{
			this.Focus();
		}

		/// <summary>
		/// Applies Zoom to the control's layout.
		/// </summary>
		public virtual void ZoomControl()
		{
			this.LayoutTransform = new ScaleTransform(this.Zoom, this.Zoom);
		}

		public virtual void AddCustomKeyBinding(KeyBinding addRecordKeybinding)
		{
			this.InputBindings.Add(addRecordKeybinding);
		}

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;

			// Listeners of this control are let go, so a replaced control does not keep them alive.
			this.PropertyChanged = null;
		}
	}
}
