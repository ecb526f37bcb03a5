namespace Sollavo.Core
{
	/// <summary>
	/// A running process that is asked to stop by setting Cancel and checks the flag itself.
	/// </summary>
	public interface ICancellable
	{
		bool Cancel { get; set; }
	}
}
