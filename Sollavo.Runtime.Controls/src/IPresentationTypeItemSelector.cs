/*
 * Item selector that raises SelectionChanged and property change notifications and exposes its
 * owner window.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Sollavo.Runtime.Controls
{
	public interface IPresentationTypeItemSelector : INotifyPropertyChanged
	{
		PresentationTypeItem SelectedItem { get; set; }

		event EventHandler SelectionChanged;
		Window Owner { get; }
	}
}
