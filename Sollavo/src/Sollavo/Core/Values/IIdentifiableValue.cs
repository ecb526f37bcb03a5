namespace Sollavo.Core.Values
{
	/// <summary>
	/// A value filed under a key, such as a metadata value or a named variable.
	/// </summary>
	public interface IIdentifiableValue<TKey, TValue> : IIdentifiable<TKey>, IValue<TValue>
	{
	}
}
