using System.IO;
using System.Text;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// A BinaryReader that leaves its stream open when it is disposed, so the stream's owner
	/// keeps control of it.
	/// </summary>
	public class NoCloseBinaryReader : BinaryReader
	{
		public NoCloseBinaryReader(Stream input)
			: base(input, new UTF8Encoding(false, true), true)
		{
		}

		public NoCloseBinaryReader(Stream input, Encoding encoding)
			: base(input, encoding, true)
		{
		}
	}
}
