/*
 * Kinds of form source, numbered 0 to 2, with NotApplicable as the default.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public enum FormSource
    {
        NotApplicable,
        MultipleItems,
        SpecificSheet,
    } ;
}
