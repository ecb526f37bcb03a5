/*
 * Describes one page offered for printing: its form names, group, agency, approval and printable
 * state, and the printable item it comes from. PrintSequence is a double, so ordering keys need
 * not be whole numbers.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Presentation.Layout;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Taxes;

    public interface IPrintablePage
    {
        string FormTableName { get; }
        string FormMasterName { get; }
        string FormName { get; }
        string GroupName { get; }
        FormAgency Agency { get; set; }
        bool IsFormApprovalPending { get; }
        bool IsFormPrintable { get; }
        string Nickname { get; }
        IPrintableItemBase PrintableItem { get; }
        string PrintAreaId { get; }
        double PrintSequence { get; }
        PrintGroupCategory GroupCategory { get; set; }
    }
}
