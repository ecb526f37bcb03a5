namespace Sollavo.Core
{
	/// <summary>
	/// An item that sets its own defaults after construction; record serializers call Initialize
	/// on each new item before its fields are read.
	/// </summary>
	public interface IInitializable
	{
		void Initialize();
	}
}
