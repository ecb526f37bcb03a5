namespace Sollavo.Core.Authorization.Converters
{
    /// <summary>
    /// The product table's tax-preparation column.
    /// </summary>
    public class ProductIsTaxprepConverter : ProductFlagConverter
    {
    }
}
