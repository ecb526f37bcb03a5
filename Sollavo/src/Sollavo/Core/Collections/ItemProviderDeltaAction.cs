namespace Sollavo.Core.Collections
{
	/// <summary>
	/// What happened to a key in an item provider delta.
	/// </summary>
	public enum ItemProviderDeltaAction
	{
		/// <summary>
		/// The item under Id was deleted.
		/// </summary>
		Delete,

		/// <summary>
		/// The item under Id moved to NewId.
		/// </summary>
		Change,
	}
}
