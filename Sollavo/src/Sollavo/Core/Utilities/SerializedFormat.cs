/*
 * Two serialization formats, binary and document, with explicit values.
 */
namespace SOLLAVO.Core.Utilities
{
		public enum SerializedFormat
		{
			Binary = 0,
			Document = 1,
		}
}
