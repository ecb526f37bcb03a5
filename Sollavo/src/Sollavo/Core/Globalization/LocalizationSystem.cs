/*
 * Declares enums for the localization scope and for the kinds of UI text.
 */
namespace SOLLAVO.Core.Globalization
{
	public enum LocalContexts
	{
		Company = 0,
		User = 1,
	}

	public enum UITextTypes
	{
		Name = 0,
		PluralName = 1,
		ShortDescription = 2,
		LongDescription = 3,
	}
}
