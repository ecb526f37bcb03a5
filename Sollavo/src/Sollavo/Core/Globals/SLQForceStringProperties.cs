/*
 * Declares five basic action kinds with fixed integer values from zero to four.
 */
namespace SOLLAVO.Core.Globals
{	
	public enum BasicActions
	{
		Add = 0,
        Edit = 1,
        Delete = 2,
        View = 3,
		FullPermissions = 4
	}

}
