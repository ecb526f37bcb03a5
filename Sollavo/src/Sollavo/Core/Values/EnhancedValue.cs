/*
 * Immutable pair of a Variant value and a second Variant of extra data, built only through Create;
 * ToString shows the value, then the extra data in brackets.
 */
namespace Sollavo.Core.Values
{
	public struct EnhancedValue
	{
		private readonly Variant _extraData;
		private readonly Variant _value;

		private EnhancedValue(Variant value , Variant extraData)
		{
			_extraData = extraData;
			_value = value;
		}

		public Variant Value => _value;
		public Variant ExtraData => _extraData;

		public static EnhancedValue Create(Variant value, Variant extraData) => new EnhancedValue(value, extraData);
		public override string ToString()
			=> string.Format("EnhancedValue({0})[{1}]", _value.ToDebugString(), _extraData.ToDebugString());
	}
}
