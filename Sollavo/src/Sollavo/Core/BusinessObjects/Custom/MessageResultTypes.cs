/*
 * Message outcome kinds with fixed values; SOLLAVO.Core.My declares a separate enum with the same
 * members.
 */
namespace SOLLAVO.Core.BusinessObjects.Custom
{
	public enum MessageResultTypes
	{
		Ok = 0,
		Warning = 1,
		Error = 2,
		Confirmation = 3,
	}
}
