using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Diagnostics
{
	/// <summary>
	/// Interface ICommandHistory
	/// </summary>
	public interface ICommandHistory
	{
		/// <summary>
		/// Gets the commands.
		/// </summary>
		/// <value>The commands.</value>
		IEnumerable<string> Commands { get; }
		/// <summary>
		/// Gets the active command.
		/// </summary>
		/// <value>The active command.</value>
		string ActiveCommand { get; }
		/// <summary>
		/// Resets this instance.
		/// </summary>
		void Reset();
		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear();
		/// <summary>
		/// Adds the specified CMD.
		/// </summary>
		/// <param name="cmd">The CMD.</param>
		void Add(string cmd);
		/// <summary>
		/// Priors this instance.
		/// </summary>
		void Prior();
		/// <summary>
		/// Nexts this instance.
		/// </summary>
		void Next();
	}
}
