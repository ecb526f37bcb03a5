/*
 * Gives an attachment's identifier and raw bytes their own data type.
 */
using Sollavo.Core.Data.Accessor;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	[DataAccess(null)]
	public class AttachmentBinaryData : BinaryData
	{
		public AttachmentBinaryData(string id, byte[] bytes)
			: base(id, bytes)
		{
		}
	}
}
