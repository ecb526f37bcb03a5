namespace Sollavo.Runtime.Controls.Diagnostics
{
	/// <summary>
	/// Interface ICommandOutputDisplay
	/// </summary>
	public interface ICommandOutputDisplay
	{
		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="text">The text.</param>
		void WriteLine(string text);
		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear();
	}
}
