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

	/// <summary>
	/// No explicit values, so inserting a member shifts the number of every member after it.
	/// </summary>
	public enum DateInterval
	{
		Day,
		DayOfYear,
		Hour,
		Minute,
		Month,
		Quarter,
		Second,
		Weekday,
		WeekOfYear,
		Year
	}
}
