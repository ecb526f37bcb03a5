/*
 * Factories for Result<T> outcomes: success, failure from a message, formatted message or
 * exception, and partial success; Try turns a function's exception into a failure.
 */
using System;

namespace Sollavo.Core
{
	public static class Result
	{
		public static Result<T>.Success Success<T>(T value)
		{
			return new Result<T>.Success(value);
		}

		public static Result<T>.Failure Failure<T>(string reason)
		{
			return new Result<T>.Failure(reason);
		}

		/// <summary>
		/// Uses string.Format, so a malformed placeholder in reason throws FormatException; a call
		/// with no args binds to the plain overload instead.
		/// </summary>
		public static Result<T>.Failure Failure<T>(string reason, params object[] args)
		{
			return new Result<T>.Failure(string.Format(reason, args));
		}

		public static Result<T>.Failure Failure<T>(Exception exception)
		{
			return new Result<T>.Failure(exception);
		}

		public static Result<T>.Failure Failure<T>(Exception exception, string reason)
		{
			return new Result<T>.Failure(exception, reason);
		}

		public static Result<T>.PartialSuccess PartialSuccess<T>(T value, string message)
		{
			return new Result<T>.PartialSuccess(value, message);
		}

		public static Result<T>.PartialSuccess PartialSuccess<T>(T value, Exception exception)
		{
			return new Result<T>.PartialSuccess(value, exception);
		}

		public static Result<T> Try<T>(this Func<T> function)
		{
			// The function runs once, and any exception it throws becomes a Failure carrying it.
			try
			{
				return Success(function());
			}
			catch (Exception ex)
			{
				return Failure<T>(ex);
			}
		}
	}
}
