using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Sollavo.Runtime.Resources;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Windows.Converters;

namespace Sollavo.Runtime.Windows
{
	/// <summary>
	/// Which command entries to remove when purging.
	/// </summary>
	public enum PurgeOption
	{
		None,
		Defaults,
		NonDefaults,
		NoChildItems,
		NoCommands,
	}
}
