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
		public const int ISARRAY = 525;
	}
}
