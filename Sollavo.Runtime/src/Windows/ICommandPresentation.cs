/*
 * Declares contracts for presenting commands in WPF. A bucket selector wraps a Selector, reports
 * the selected bucket and its delimiter, and raises SelectionChanged. A command presentation
 * carries name, icon, caption, tooltip, check, visibility, separator and priority settings. Ranked
 * items carry an integer rank, a view selector exposes the selected command view, and a resolver
 * fills in a command view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;

namespace Sollavo.Runtime.Windows
{
	public interface ICommandBucketSelector : INotifyPropertyChanged
	{
		Selector Selector { get; }
		string SelectedBucket { get; }
		string BucketDelimiter { get; }
		event System.EventHandler SelectionChanged;
		Window Owner { get; }
	}

	public interface ICommandPresentation
	{
		string Name { get; set; }
		Image Icon { get; set; }
		string Caption { get; set; }
		string ToolTip { get; set; }
		bool Checkable { get; set; }
		bool Checked { get; set; }
		bool Visible { get; set; }
		bool IsSeparator { get; set; }
		double Priority { get; set; }
		bool ShowCaption { get; set; }
		bool ShowIcon { get; set; }
	}

	public interface IRankedItem
	{
		int Rank { get; set; }
	}

	public interface ICommandViewSelector : INotifyPropertyChanged
	{
		SollavoCommandView SelectedCommand { get; }
	}

	public interface ICommandResourceResolver
	{
		void Fill(SollavoCommandView commandView);
	}
}
