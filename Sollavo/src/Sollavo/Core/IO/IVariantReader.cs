using System.Collections.Generic;
using System.IO;
using Sollavo.Core.Values;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Reads back what an <see cref="IVariantWriter" /> wrote, in the same order.
	/// </summary>
	public interface IVariantReader
	{
		BinaryReader Reader { get; }

		/// <summary>
		/// The version of the data being read, set by the caller once it has read the header.
		/// </summary>
		int FormatVersion { get; set; }

		int ReadInt();

		string ReadString();

		Variant ReadVariant();

		/// <summary>
		/// Reads variants until the end of the data.
		/// </summary>
		IEnumerable<Variant> ReadAll();
	}
}
