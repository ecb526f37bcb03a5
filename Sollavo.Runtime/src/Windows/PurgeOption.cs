/*
 * Lists the purge options; None is the zero value, so an unset field reads as None.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Windows
{
	public enum PurgeOption
	{
		None,
		Defaults,
		NonDefaults,
		NoChildItems,
		NoCommands,
	}
}
