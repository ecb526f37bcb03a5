/*
 * Exposes one read-only string of unapproved text.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public interface IHasUnapprovedText
    {
        string UnapprovedText { get; }
    }
}
