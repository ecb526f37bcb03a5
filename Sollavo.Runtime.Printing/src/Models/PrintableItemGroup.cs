/*
 * A named container of printable items that forms an inner node of the print tree. It carries
 * agency and approval information for its children. Its agency level comes from Agency, and
 * TableName comes from its first child. Items is settable so LoadPrintSettings can replace it with
 * the reordered list.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Taxes;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintableItemGroup : IPrintableItemBase, IHasUnapprovedText
    {
        public PrintableItemGroup(
            string name, IEnumerable<IPrintableItemBase> items, bool shouldPrint = true, bool approvalPending = false, string nickName = "") 
        {
            Name = name;
            Nickname = nickName;
            // Stored as given; a lazy sequence is re-enumerated on every read until it is
            // replaced.
            Items = items;
            ShouldPrint = shouldPrint;
            ApprovalPending = approvalPending;
        }

        /// <summary>
        /// Starts with no children; Items can be assigned later.
        /// </summary>
        public PrintableItemGroup(string name, bool shouldPrint = true, bool approvalPending = false) : 
            this(name, Enumerable.Empty<IPrintableItem>(), shouldPrint, approvalPending, "") { }

        public string DuplexGroupName { get; set; }
        public string Name { get; set; }
        public string Nickname { get; private set; }
        /// <summary>
        /// With no Agency the level is the enum default, which affects how
        /// OrganizeStatePrintableItems groups the item.
        /// </summary>
        public FormAgencyLevel AgencyType => Agency == null ? default(FormAgencyLevel) : Agency.AgencyLevel;
        public FormAgency Agency { get; set; }
        public PrintGroupCategory GroupCategory { get; set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public IEnumerable<IPrintableItemBase> Items { get; set; }
        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }
        public bool ApprovalPending { get; private set; }
        public PageCategory PageCategory { get; set; }
        public FormSource FormSource { get { return Models.FormSource.MultipleItems; } }
        /// <summary>
        /// Only the first child is consulted; null or empty Items gives null.
        /// </summary>
        public string TableName => Items?.FirstOrDefault()?.TableName;
        public string SheetName => null;
        public string UnapprovedText { get; set; }
    }
}
