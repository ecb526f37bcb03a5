namespace Sollavo.Core
{
	/// <summary>
	/// A value that may be absent; Value is only meaningful when HasValue is true.
	/// </summary>
	public interface IOptional<out T>
	{
		bool HasValue { get; }

		T Value { get; }
	}
}
