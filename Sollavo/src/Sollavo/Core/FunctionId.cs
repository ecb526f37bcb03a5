namespace Sollavo.Core
{
	/// <summary>
	/// Ids of calculation functions that code refers to by id; they match the ids the runtime's
	/// function library registers the functions under.
	/// </summary>
	public static class FunctionId
	{
		public const int IDX = 359;
		public const int AVUNIQUE = 370;
		public const int AVUNIQUEI = 372;
		public const int AWBGET = 507;
		/// <summary>
		/// The function whose call makes a cell a view on a column of an array (ACOL): a cell whose
		/// formula is exactly such a call is eligible to become a view.
		/// </summary>
		public const int ViewDef = 426;
		public const int ISARRAY = 525;
	}
}
