/*
 * Declares comparison operators for UI entity queries and, in the Base namespace, entity change
 * states.
 */
using System;

namespace SOLLAVO.Core.Entities
{
	[Serializable]
	public enum UIEntityQueryCompare
	{
		Equal = 0,
		Like = 1,
		LessThan = 2,
		LessThanOrEqual = 3,
		GreaterThan = 4,
		GreaterThanOrEqual = 5,
		NotEqual = 6,
	}
}
namespace SOLLAVO.Core.Entities.Base
{
	/// <summary>
	/// Modified is zero, so a default State value reads as Modified, not Unchanged.
	/// </summary>
	public enum State
	{
		Modified = 0,
		Added = 1,
		Deleted = 2,
		Unchanged = 3,
	}
}
