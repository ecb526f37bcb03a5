/*
 * Mutable display model for one command entry that can hold child entries, forming the tree the
 * command manager keeps. Only Caption, ShowIcon and ShowCaption raise PropertyChanged; the other
 * setters change values silently. ShallowClone and ShallowCopy let the manager record defaults and
 * restore them later.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;

namespace Sollavo.Runtime.Windows
{
	public class SollavoCommandView : INotifyPropertyChanged
	{
		#region Privates

		private string _caption;
		private IEnumerable<SollavoCommandView> _observableItems;
		private bool _showCaption;
		private bool _showIcon;

		#endregion

		/// <summary>
		/// A new view starts visible, shows both icon and caption, and is marked as default.
		/// </summary>
		public SollavoCommandView()
		{
			Visible = true;
			ShowIcon = true;
			ShowCaption = true;
			IsDefault = true;
		}

		public bool IsDefault   {get;set;}

		public Image Icon {get;set;}

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
				OnPropertyChanged("Caption");
			}
		}

		public string ToolTip {get;set;}

		public bool Checkable   {get;set;}

		public bool Checked {get;set;}

		public bool Visible { get; set; }

		public bool IsSeparator {get;set;}

		public SollavoCommand Command  {get;set;}

		public double Priority {get;set;}

		public string Name     {get;set;}

		public string Bucket {get;set;}

		public bool ShowIcon
		{
			get
			{
				return _showIcon;
			}
			set
			{
				_showIcon = value;
				OnPropertyChanged("ShowIcon");
			}
		}

		public bool ShowCaption
		{
			get
			{
				return _showCaption;
			}
			set
			{
				_showCaption = value;
				OnPropertyChanged("ShowCaption");
			}
		}

		public virtual SollavoCommandView Item
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Created on first access, so unless overridden it is never null and is a
		/// SollavoCommandViewCollection.
		/// </summary>
		public virtual IEnumerable<SollavoCommandView> Items
		{
			get
			{
				return _observableItems ?? (_observableItems = new SollavoCommandViewCollection());
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns null when no caption is set.
		/// </summary>
		public override string ToString()
		{
			return Caption;
		}

		public SollavoCommandView ShallowClone()
		{
			var result = new SollavoCommandView();
			result.ShallowCopy(this);
			return result;
		}

		/// <summary>
		/// Copies fields but not IsDefault or Items, so a restored view keeps its own children; the
		/// icon becomes a new Image sharing only the source's Source, or an empty Image when the
		/// source has none. A null source does nothing.
		/// </summary>
		public void ShallowCopy(SollavoCommandView source)
		{
			if (source == null) return;

			Caption = source.Caption;
			ToolTip = source.ToolTip;
			Checkable = source.Checkable;
			Checked = source.Checked;
			Visible = source.Visible;
			IsSeparator = source.IsSeparator;
			Command = source.Command;
			Priority = source.Priority;
			Name = source.Name;
			Bucket = source.Bucket;
			Icon = source.Icon == null ? new Image() : new Image(){Source=source.Icon.Source};
			ShowIcon = source.ShowIcon;
			ShowCaption = source.ShowCaption;
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
