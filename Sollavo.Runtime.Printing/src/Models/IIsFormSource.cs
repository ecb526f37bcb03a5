/*
 * Exposes a FormSource kind alongside table and sheet name strings.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public interface IIsFormSource
    {
        FormSource FormSource { get; }
        string TableName { get; }
        string SheetName { get; }
    }
}
