namespace Sollavo.Core
{
	/// <summary>
	/// A wrapper that hands back the object it wraps.
	/// </summary>
	public interface IHasInner<out T>
	{
		T Inner { get; }
	}
}
