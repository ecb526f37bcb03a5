/*
 * Enumerates button choices, some naming combinations such as OkCancel, with values fixed from
 * zero to six.
 */
namespace SOLLAVO.Core.BusinessObjects.Custom
{
	public enum ButtonTypes
	{
		Ok = 0,
		OkClose = 1,
		Save = 2,
		OkSave = 3,
		Cancel = 4,
		OkCancel = 5,
		YesIamSure = 6,
	}
}
