using System.IO;
using System.Text;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// A BinaryWriter that flushes but leaves its stream open when it is disposed.
	/// </summary>
	public class NoCloseBinaryWriter : BinaryWriter
	{
		public NoCloseBinaryWriter(Stream output)
			: base(output, new UTF8Encoding(false, true), true)
		{
		}

		public NoCloseBinaryWriter(Stream output, Encoding encoding)
			: base(output, encoding, true)
		{
		}
	}
}
