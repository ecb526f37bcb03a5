namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// Marks an item or array that caches must not keep; it is asked for afresh each time.
	/// </summary>
	public interface ICacheIgnored
	{
	}
}
