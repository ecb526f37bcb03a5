/*
 * Column header object pairing the property path used for sorting with the text shown, which
 * ToString returns.
 */
namespace Sollavo.Runtime.Controls
{
	public class SortHeader
	{
		public SortHeader(string sortValue, string displayValue)
		{
			SortPath = sortValue;
			DisplayValue = displayValue;
		}

		public string SortPath { get; protected set; }

		public string DisplayValue { get; protected set; }

		public override string ToString() { return DisplayValue; }
	}
}
