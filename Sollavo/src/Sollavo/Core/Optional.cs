/*
 * Static factories that let the type argument be inferred when making an Optional<T>, or return
 * its Null and Empty members.
 */
namespace Sollavo.Core
{
	public static class Optional
	{
		public static Optional<T> CreateNull<T>()
		{
			return Optional<T>.Null;
		}

		public static Optional<T> CreateEmpty<T>()
		{
			return Optional<T>.Empty;
		}

		public static Optional<T> Create<T>(T value)
		{
			return new Optional<T>(value);
		}
	}
}
