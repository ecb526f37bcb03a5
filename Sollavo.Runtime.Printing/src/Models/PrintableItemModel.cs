/*
 * A serializable tree of saved print choices, with one node per printable item name, usable with
 * both data contract and XML serialization. Each node holds a tri-state check and a sort order.
 * Child lookups ignore case, and each mutator checks for a missing list first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Sollavo.Core;

namespace Sollavo.Runtime.Printing.Models
{
    [DataContract]
    [XmlRoot(ElementName = "PrintableItemModel", IsNullable = false)]
    public class PrintableItemModel
    {
        /// <summary>
        /// The constructor creates an empty list, but the setter can store null, which each member
        /// below tolerates.
        /// </summary>
        private List<PrintableItemModel> _children;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [XmlArrayItem(typeof(PrintableItemModel))]
        public List<PrintableItemModel> Children
        {
            get { return _children; }
            set
            {
                _children = value;
            }
        }

        /// <summary>
        /// Null means no saved choice, which makes LoadPrintSettings fall back to the parent node
        /// or the resolver.
        /// </summary>
        [DataMember]
        public bool? IsChecked { get; set; }

        /// <summary>
        /// Sort key used by SortChildren and LoadPrintSettings; defaults to 0.
        /// </summary>
        [DataMember]
        public int Order { get; set; }

        [XmlIgnore]
        [ReviewDesign("This property is never used and should be removed.")]
        public bool IsRootNode { get; set; }

        /// <summary>
        /// Not serialized, and false after construction.
        /// </summary>
        [XmlIgnore]
        public bool HasSavedSettings { get; set; }

        public PrintableItemModel()
        {
            HasSavedSettings = false;
            _children = new List<PrintableItemModel>();
        }

        public PrintableItemModel(string name, bool isRootNode = false)
            : this()
        {
            Name = name;
            IsRootNode = isRootNode;
        }

        public void SetChildren(IEnumerable<PrintableItemModel> children)
        {
            // Copies into a new list, so later changes to the argument do not affect this node.
            _children = new List<PrintableItemModel>(children);
        }

        /// <summary>
        /// With duplicate names the first match wins.
        /// </summary>
        public PrintableItemModel GetChild(string name)
        {
            if (Children == null)
                return null;
            else
                return Children.FirstOrDefault(child => child.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        public void AddChild(PrintableItemModel printableItemModel)
        {
            if (Children == null || printableItemModel == null) return;
            Children.Add(printableItemModel);
        }

        public void DeleteChild(PrintableItemModel printableItemModel)
        {
            if (Children == null || printableItemModel == null) return;
            Children.Remove(printableItemModel);
        }

        public void SortChildren()
        {
            if (Children == null) return;
            // List.Sort is not stable, so children with equal Order may change their relative
            // position.
            Children.Sort((item1, item2) => item1.Order.CompareTo(item2.Order));
        }

        public bool HasItemsToPrint()
        {
            // True unless explicitly unchecked; a null IsChecked or an empty child list still
            // counts as having items.
            return Children != null && IsChecked != false;
        }
    }
}
