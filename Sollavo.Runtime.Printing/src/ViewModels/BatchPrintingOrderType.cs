/*
 * Orders in which a batch of returns can print; None is 0.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    public enum BatchPrintingOrderType
    {
        None,
        CompanyName,
        ClientNumber,
        CurrentReturnManagerOrder,
        City,
        State,
        Zip
    }
}
