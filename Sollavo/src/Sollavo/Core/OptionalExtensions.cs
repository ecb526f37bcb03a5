/*
 * Helpers that read an IOptional, falling back to null or default(T) when it has no value, and
 * ways to get empty or null optionals.
 */
namespace Sollavo.Core
{
	using System;

	public static class OptionalExtensions
	{
		/// <summary>
		/// Runs action only when source has a value, and otherwise does nothing.
		/// </summary>
		public static void ApplyTo<T>(this IOptional<T> source, Action<T> action)
		{
			if (source.HasValue)
				action(source.Value);
		}

		public static T ValueOrNull<T>(this IOptional<T> source) where T : class
			=> (source.HasValue) ? source.Value : null;

		public static T ValueOrDefault<T>(this IOptional<T> source)
			=> (source.HasValue) ? source.Value : default(T);

		/// <summary>
		/// The argument only fixes T; its contents are ignored.
		/// </summary>
		public static Optional<T> Empty<T>(this IOptional<T> optional)
			=> Optional<T>.Empty;

		public static Optional<T> Null<T>(this IOptional<T> optional)
			=> Optional<T>.Null;

	}
}
