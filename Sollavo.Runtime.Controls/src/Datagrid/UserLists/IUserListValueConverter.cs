/*
 * Converts Variant values between a named old format and new format, with a check for whether
 * conversion is possible.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
	public interface IUserListValueConverter
	{
		string OldFormatName { get; }
		string NewFormatName { get; }
		
		Variant ConvertValue(Variant sourceValue);
		
		bool IsConvertable();
	}
}
