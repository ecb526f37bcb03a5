namespace Sollavo.Core
{
	/// <summary>
	/// An item that carries its own key, so item providers and caches can file it by Id.
	/// </summary>
	public interface IIdentifiable<out TId>
	{
		TId Id { get; }
	}
}
