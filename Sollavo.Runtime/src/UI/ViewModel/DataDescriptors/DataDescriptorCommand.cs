/*
 * A descriptor whose fixed value is a command, labelled with the given text.
 */
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class DataDescriptorCommand : DataDescriptor<ICommand>
	{
		public DataDescriptorCommand(string text, ICommand command)
			: base(text, command)
		{
		}
	}
}
