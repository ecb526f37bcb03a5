/*
 * Lists valid countries, with a flag about allowing a blank choice.
 */
namespace Sollavo.Taxes.Interfaces
{
    public interface IValidCountryResolver
    {
        System.Collections.Generic.IEnumerable<string> ResolveValidCountries(bool allowBlank);
    }
}
