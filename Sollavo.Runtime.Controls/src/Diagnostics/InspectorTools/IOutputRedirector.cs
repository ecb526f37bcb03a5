/*
 * Contract made of paired Attach and Detach calls and no other members.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
	public interface IOutputRedirector
	{
		void Attach();
		void Detach();
	}
}
