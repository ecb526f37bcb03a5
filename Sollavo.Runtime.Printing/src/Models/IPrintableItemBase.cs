/*
 * Holds the descriptive and selection data of anything printable: names, whether it prints, page,
 * agency and group categories, and its duplex option and group, several of them settable.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using Sollavo.Runtime.Presentation;
    
    public interface IPrintableItemBase : IIsFormSource
    {
        string Name { get; }
        string Nickname { get; }
        bool ShouldPrint { get; set; }
        bool AutosizeUserCells { get; set; }
        PageCategory PageCategory { get; }
        FormAgencyLevel AgencyType { get; }
        PrintGroupCategory GroupCategory { get; }
        DuplexPrintOption DuplexPrintOption { get; set; }
        string DuplexGroupName { get; set; }
    }
}
