/*
 * Holds the data for one page in a print run and has no behavior. It records the printable item it
 * came from and the group, form, table and master names. It also carries the print sequence,
 * printability, approval state and agency information, plus the unapproved text.
 */
using Sollavo.Runtime.Presentation;
using Sollavo.Taxes;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintablePage : IPrintablePage, IHasUnapprovedText
    {
        public IPrintableItemBase PrintableItem { get; set; }
        public string GroupName { get; set; }
        public string FormName { get; set; }
        public string FormTableName { get; set; }
        public string FormMasterName { get; set; }
        public string Nickname { get; set; }
        public double PrintSequence { get; set; }
        public bool IsFormPrintable { get; set; }
        public bool IsFormApprovalPending { get; set; }
        public string PrintAreaId { get; set; }
        public FormAgency Agency { get; set; }
        public PrintGroupCategory GroupCategory { get; set; }
        public string UnapprovedText { get; set; }
    }
}
