/*
 * A described value read through a getter on every access to Value, so it reflects the current
 * state; the value constructor captures a fixed value in that getter.
 */
using System;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class DataDescriptor<T> : DataDescriptor
	{
		private Func<T> _valueGetter;
		public T Value => this._valueGetter();

		public DataDescriptor(string description, T value)
			: this(description, () => value)
		{
		}

		public DataDescriptor(string description, Func<T> valueGetter)
		{
			this.Description = description;
			this._valueGetter = valueGetter;
		}

		public override string ToClipboardFriendlyString(string formatString = null)
		{
			if (string.IsNullOrWhiteSpace(formatString))
			{
				formatString = "{0}: {1}";
			}

			var valueStr = (null == this.Value) 
				? "<NULL>" 
				: this.Value.ToString();

			var descStr = (null == this.Description)
				? ""
				: this.Description;

			return formatString.FormatWith(descStr, valueStr);
		}
	}
}
