/*
 * List kinds with explicit numeric values; Description attributes give display text, except for
 * None, which has none.
 */
namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
	public enum UserListType
	{
		None			= 0,
		[System.ComponentModel.Description("Itemized List")]
		ItemizedList	= 1,
		[System.ComponentModel.Description("Text List")]
		TextList		= 2,
		[System.ComponentModel.Description("Custom List")]
		CustomList		= 3
	}
}
