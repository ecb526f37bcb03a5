/*
 * Non-generic shortcuts that return an empty stack or a one-value stack.
 */
namespace Sollavo.Core.Collections
{
	public static class PersistentStack
	{
		public static PersistentStack<T> Empty<T>() => PersistentStack<T>.Empty;

		/// <summary>
		/// T is inferred from the argument, so callers need not name it.
		/// </summary>
		public static PersistentStack<T> Create<T>(T value) => new PersistentStack<T>(value);
	}
}
