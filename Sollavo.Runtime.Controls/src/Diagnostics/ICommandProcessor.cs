using Sollavo.Core.Values;

namespace Sollavo.Runtime.Controls.Diagnostics
{
	/// <summary>
	/// Interface ICommandProcessor
	/// </summary>
	public interface ICommandProcessor: IHasCommandHistory
	{
		/// <summary>
		/// Processes the command.
		/// </summary>
		/// <param name="cmd">The CMD.</param>
		void ProcessCommand(string cmd);
	}
}
