using System.Collections.Generic;
using System.ComponentModel;

namespace Sollavo.Runtime.Controls.Primitives.Expandables
{
	/// <summary>
	/// A recursive tree node: TChildren must itself be an expandable item of that same type.
	/// </summary>
	public interface IExpandableItem<TChildren> : INotifyPropertyChanged
		where TChildren : IExpandableItem<TChildren>
	{
		ICollection<TChildren> Children { get; }
		/// <summary>
		/// True when this node is expanded to show its child nodes.  False otherwise.
		/// </summary>
		bool IsExpanded { get; set; }
	}
}
