using System.Collections.Generic;
using System.IO;
using Sollavo.Core.Values;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Writes variants and the ints and strings that frame them to a binary stream.
	/// </summary>
	public interface IVariantWriter
	{
		BinaryWriter Writer { get; }

		void Write(int value);

		void Write(string value);

		void WriteVariant(Variant value);

		void WriteAll(IEnumerable<Variant> values);

		/// <summary>
		/// Marks the start of a named record for debugging writers; binary writers write nothing.
		/// </summary>
		void WriteDbgStart(string recordName);

		void WriteDbgEnd();
	}
}
