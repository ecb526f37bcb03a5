using System.IO;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// A binary writer that writes text for regression comparisons.
	/// </summary>
	public interface IRegressionBinaryWriter
	{
		BinaryWriter AsBinaryWriter { get; }

		void WriteUnquoted(string value);
	}
}
