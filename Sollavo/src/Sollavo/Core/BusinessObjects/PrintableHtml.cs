/*
 * Declares an empty public class with no members or behavior.
 */
namespace SOLLAVO.Core.BusinessObjects
{
    public class PrintableHtml
    {
    }
}
