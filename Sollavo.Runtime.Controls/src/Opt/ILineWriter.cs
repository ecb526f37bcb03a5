namespace Opt
{
	/// <summary>
	/// Interface ILineWriter
	/// </summary>
	public interface ILineWriter
	{
		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="line">The line.</param>
		void WriteLine(string line);

		/// <summary>
		/// Writes the error line.
		/// </summary>
		/// <param name="line">The line.</param>
		void WriteErrorLine(string line);
	}
}
