/*
 * Immutable pair of an integer application type number and a Variant payload, built only through
 * Create; ToString prints both for debugging.
 */
namespace Sollavo.Core.Values
{
	public struct AppDefinedValue
	{
		private readonly int _appTypeNum;
		private readonly Variant _value;

		public static AppDefinedValue Create(int type, Variant value) => new AppDefinedValue(type, value);

		private AppDefinedValue(int type , Variant value)
		{
			_appTypeNum = type;
			_value = value;
		}
		public int AppTypeNum => _appTypeNum;
		public Variant Value => _value;

		public override string ToString()
			=> string.Format("AppValue({0},{1})", _appTypeNum, _value.ToDebugString());
	}
}
