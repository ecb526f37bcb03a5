/*
 * Duplex policy values numbered 0 to 3, with Unknown last.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public enum DuplexPrintOption
    {
        DuplexAllowed,
        DuplexNotAllowed,
        DuplexRequired,
        Unknown,
    };
}
