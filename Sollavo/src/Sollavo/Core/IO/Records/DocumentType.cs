namespace Sollavo.Core.IO.Records
{
	/// <summary>
	/// The kind of document a lock or record belongs to. No kind is named by the code yet.
	/// </summary>
	public enum DocumentType
	{
		Unknown = 0,
	}
}
