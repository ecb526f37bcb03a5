using System;

namespace Sollavo.Core
{
	/// <summary>
	/// The outcome of an operation that may fail without throwing: a Success with a value, a
	/// PartialSuccess with a value and a message, or a Failure with a reason. Results are made
	/// through the static <see cref="Result" /> class.
	/// </summary>
	public abstract class Result<T>
	{
		private Result()
		{
		}

		/// <summary>
		/// True for Success and PartialSuccess, which both carry a value.
		/// </summary>
		public abstract bool IsSuccess { get; }

		public bool IsFailure => !IsSuccess;

		/// <summary>
		/// The value; a Failure has none and throws.
		/// </summary>
		public abstract T Value { get; }

		/// <summary>
		/// The failure reason or the partial-success message; empty for a plain Success.
		/// </summary>
		public virtual string Message => string.Empty;

		/// <summary>
		/// The failure reason: the same text as <see cref="Message" />.
		/// </summary>
		public string Reason => Message;

		/// <summary>
		/// The exception behind a failure or partial success, if one was given.
		/// </summary>
		public virtual Exception Exception => null;

		public sealed class Success : Result<T>
		{
			private readonly T _value;

			public Success(T value)
			{
				_value = value;
			}

			public override bool IsSuccess => true;

			public override T Value => _value;

			public override string ToString() => "Success: " + _value;
		}

		public sealed class PartialSuccess : Result<T>
		{
			private readonly T _value;
			private readonly string _message;
			private readonly Exception _exception;

			public PartialSuccess(T value, string message)
			{
				_value = value;
				_message = message ?? string.Empty;
			}

			public PartialSuccess(T value, Exception exception)
			{
				_value = value;
				_exception = exception;
				_message = exception?.Message ?? string.Empty;
			}

			public override bool IsSuccess => true;

			public override T Value => _value;

			public override string Message => _message;

			public override Exception Exception => _exception;

			public override string ToString() => "PartialSuccess: " + _value + " (" + _message + ")";
		}

		public sealed class Failure : Result<T>
		{
			private readonly string _reason;
			private readonly Exception _exception;

			public Failure(string reason)
			{
				_reason = reason ?? string.Empty;
			}

			public Failure(Exception exception)
			{
				_exception = exception;
				_reason = exception?.Message ?? string.Empty;
			}

			public Failure(Exception exception, string reason)
			{
				_exception = exception;
				_reason = reason ?? exception?.Message ?? string.Empty;
			}

			public override bool IsSuccess => false;

			public override string Message => _reason;

			public override Exception Exception => _exception;

			public override T Value
			{
				get
				{
					throw new InvalidOperationException(string.IsNullOrEmpty(_reason)
						? "The operation failed and has no value."
						: "The operation failed and has no value: " + _reason, _exception);
				}
			}

			public override string ToString() => "Failure: " + _reason;
		}
	}
}
