using System.IO;

namespace Sollavo.Core.IO.Records
{
	/// <summary>
	/// Writes and reads the body of one record type; the type header around it is handled by
	/// <see cref="Record" />.
	/// </summary>
	public interface IRecordSerializer
	{
		void Write(BinaryWriter writer, RecordTypeHeader typeHeader, object item);

		object Read(BinaryReader reader, RecordTypeHeader typeHeader);
	}
}
