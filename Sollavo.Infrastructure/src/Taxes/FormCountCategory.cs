/*
 * Categories for counting forms; because numbering starts at one, zero matches no category.
 */
namespace Sollavo.Infrastructure.Taxes
{
    public enum FormCountCategory
    {
        Pages = 1,
        Worksheets = 2,
        Statements = 3,
        Details = 4,
    }
}
