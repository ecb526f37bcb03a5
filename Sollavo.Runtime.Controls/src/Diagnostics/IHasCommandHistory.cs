namespace Sollavo.Runtime.Controls.Diagnostics
{
	/// <summary>
	/// Interface IHasCommandHistory
	/// </summary>
	public interface IHasCommandHistory
	{
		/// <summary>
		/// Gets the history.
		/// </summary>
		/// <value>The history.</value>
		ICommandHistory History { get; }
	}
}
