using System.Windows.Input;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
	/// <summary>
	/// An entry of the command customisation's property list: either the selected command view
	/// itself (editable), or an action on it (reset, a presentation style) with its text and
	/// command, or a separator.
	/// </summary>
	public class CommandPresentationProperty
	{
		public SollavoCommandView CommandView { get; set; }

		public string DefaultValue { get; set; }

		public bool IsEditable { get; set; }

		public bool IsSeparator { get; set; }

		public CommandPresentationStyle PresentationStyle { get; set; }

		public ICommand Command { get; set; }
	}
}
