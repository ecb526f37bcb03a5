namespace Sollavo.Core.Values
{
	/// <summary>
	/// Something that holds one value that can be read and replaced.
	/// </summary>
	public interface IValue<TValue>
	{
		TValue Value { get; set; }
	}
}
