using System;

namespace Sollavo.Core
{
	/// <summary>
	/// An optional value. Null and Empty both hold no value; Null stands for "explicitly nothing"
	/// and Empty for "not given", so callers can tell the two apart through IsNull.
	/// </summary>
	public sealed class Optional<T> : IOptional<T>
	{
		public static readonly Optional<T> Null = new Optional<T>(true);

		public static readonly Optional<T> Empty = new Optional<T>(false);

		private readonly T _value;

		private Optional(bool isNull)
		{
			IsNull = isNull;
		}

		public Optional(T value)
		{
			_value = value;
			HasValue = true;
		}

		public bool HasValue { get; }

		public bool IsNull { get; }

		public T Value
		{
			get
			{
				if (!HasValue)
					throw new InvalidOperationException("The optional holds no value.");
				return _value;
			}
		}

		/// <summary>
		/// A value stands for the optional that holds it.
		/// </summary>
		public static implicit operator Optional<T>(T value)
		{
			return new Optional<T>(value);
		}

		public override string ToString()
		{
			return HasValue ? Convert.ToString(_value) : IsNull ? "<null>" : "<empty>";
		}
	}
}
