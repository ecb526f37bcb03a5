using System.Collections.Generic;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
	/// <summary>
	/// One scope of a presentation type (a toolbar, a menu, a context menu, or a group nested in
	/// one) in the command customisation lists: the scope key, the command views it holds and, for
	/// a nested group, the command view of the group itself.
	/// </summary>
	public class PresentationTypeItem
	{
		public string Scope { get; set; }

		public IEnumerable<SollavoCommandView> Commands { get; set; }

		public SollavoCommandView Element { get; set; }

		public bool IsVisible { get; set; }
	}
}
