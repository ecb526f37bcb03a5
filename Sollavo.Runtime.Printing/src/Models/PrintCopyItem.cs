/*
 * Holds the settings for one print copy (target queue and device, duplex, staple, copy count,
 * watermark, PDF and portal output) together with the tree of printable items, serializable
 * through both DataContract and XmlSerializer. Callers build an instance empty, by name, or by
 * copying another IPrintCopyItem, then fill or replace its item list and ask HasItemsToPrint
 * before printing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Runtime.Serialization;
using System.Linq;

namespace Sollavo.Runtime.Printing.Models
{
    [DataContract]
    [XmlRoot("PrintCopyItem", IsNullable = false)]
    public class PrintCopyItem : IPrintCopyItem
    {
        private List<PrintableItemModel> _printableTreeItems;

        #region IPrintCopyItem Members

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string QueueName { get; set; }

        [DataMember]
        public string PrintingDeviceName { get; set; }

        [DataMember]
        public bool PrintToDevice { get; set; }

        [DataMember]
        public bool IsDuplex { get; set; }

        [DataMember]
        public bool IsStaple { get; set; }

        [DataMember]
        public int Copies { get; set; }

        [DataMember]
        public System.String TextWatermark { get; set; }

        [DataMember]
        public bool IsWatermark { get; set; }
        [DataMember]
        public bool PrintToPdf { get; set; }

        [DataMember]
        public bool UploadToClientPortal { get; set; }

        /// <summary>
        /// Carries neither DataMember nor XmlSerializer output, so it is lost on any round trip,
        /// and the copy constructor does not carry it over either.
        /// </summary>
        [XmlIgnore]
        public bool HasSavedSettings { get; set; }

        [DataMember]
        [XmlArrayItem(typeof (PrintableItemModel))]
        public List<PrintableItemModel> PrintableTreeItems
        {
            get { return _printableTreeItems; }
            set { _printableTreeItems = value; }
        }

        /// <summary>
        /// Hands out the same list instance as the public property, not a copy, so changes made
        /// through either are seen by both.
        /// </summary>
        [XmlIgnore]
        IEnumerable<PrintableItemModel> IPrintCopyItem.PrintableTreeItems
        {
            get { return _printableTreeItems; }
        }

        #endregion

        public PrintCopyItem()
        {
            PrintableTreeItems = new List<PrintableItemModel>();
        }

        /// <summary>
        /// Copies the list itself while sharing the item objects; a null source list leaves the
        /// empty list from the default constructor in place.
        /// </summary>
        public PrintCopyItem(IPrintCopyItem printCopyItem)
            : this()
        {
            Name = printCopyItem.Name;
            IsDuplex = printCopyItem.IsDuplex;
            IsStaple = printCopyItem.IsStaple;
            QueueName = printCopyItem.QueueName;
            PrintingDeviceName = printCopyItem.PrintingDeviceName;
            PrintToDevice = printCopyItem.PrintToDevice;
            Copies = printCopyItem.Copies;
            if (printCopyItem.PrintableTreeItems != null)
            {
                PrintableTreeItems = new List<PrintableItemModel>(printCopyItem.PrintableTreeItems);
            }
            TextWatermark = printCopyItem.TextWatermark;
            IsWatermark = printCopyItem.IsWatermark;
            PrintToPdf = printCopyItem.PrintToPdf;
            UploadToClientPortal = printCopyItem.UploadToClientPortal;
        }

        public PrintCopyItem(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Returns true only when at least one item reports HasItemsToPrint; a null or empty list
        /// gives false.
        /// </summary>
        public bool HasItemsToPrint()
        {
            if (PrintableTreeItems != null && PrintableTreeItems.Count() > 0)
            {
                return PrintableTreeItems.Any(item => item.HasItemsToPrint());
            }
            return false;
        }

        /// <summary>
        /// Replaces any existing items rather than appending to them.
        /// </summary>
        public void AddPrintableItems(IEnumerable<PrintableItemModel> items)
        {
            PrintableTreeItems = new List<PrintableItemModel>(items);
        }

        /// <summary>
        /// Empties the list in place, so anyone holding that list through the setter or the
        /// interface sees it emptied; the list must not have been set to null.
        /// </summary>
        public void ClearPrintableItems()
        {
            _printableTreeItems.Clear();
        }
    }
}
