namespace Sollavo.Core.Authorization.Converters
{
    /// <summary>
    /// The product table's standalone column: a standalone product replaces evaluation codes.
    /// </summary>
    public class ProductIsStandaloneConverter : ProductFlagConverter
    {
    }
}
