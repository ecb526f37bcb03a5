/*
 * Workflow activity kinds with explicit integer values from zero to three.
 */
namespace SOLLAVO.Core.WF
{
	public enum ActivityTypes
	{
		Message = 0,
		CRUD = 1,
		CustomAction = 2,
		UI = 3,
	}
}
