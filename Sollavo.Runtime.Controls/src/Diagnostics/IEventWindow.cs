/*
 * Contract for a window that is shown through a single Display call.
 */
namespace Sollavo.Runtime.Controls.Diagnostics
{
	public interface IEventWindow
	{
		void Display();
	}
}
