namespace Opt
{
	/// <summary>
	/// Interface ICommand
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// A read-write object that callers can assign before calling Execute.
		/// </summary>
		object Context { get; set; }
		/// <summary>
		/// Executes the specified arguments.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		void Execute(string[] arguments);
	}
}
