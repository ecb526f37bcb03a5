/*
 * Exposes six decimal amounts of a formset as properties, each backed by its own ReturnHeader_
 * member on Bag. Getters read that member through GetDecimal, while setters assign to it directly,
 * so a property's getter and setter share one Bag entry.
 */
using System.Dynamic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Serialization;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor {
        /// <summary>
        /// Each property is tied to the Bag member with the same suffix; renaming one side alone
        /// breaks that pairing.
        /// </summary>
        public decimal Advertising { get { return GetDecimal(Bag.ReturnHeader_Advertising); } set { Bag.ReturnHeader_Advertising = value; } }

        public decimal AGI { get { return GetDecimal(Bag.ReturnHeader_AGI); } set { Bag.ReturnHeader_AGI = value; } }

        public decimal AmountBilled { get { return GetDecimal(Bag.ReturnHeader_AmountBilled); } set { Bag.ReturnHeader_AmountBilled = value; } }

        public decimal AmountPaid { get { return GetDecimal(Bag.ReturnHeader_AmountPaid); } set { Bag.ReturnHeader_AmountPaid = value; } }

        public decimal BadDebts { get { return GetDecimal(Bag.ReturnHeader_BadDebts); } set { Bag.ReturnHeader_BadDebts = value; } }

        /// <summary>
        /// The setter assigns the value to Bag as given, with no range check in this code.
        /// </summary>
        public decimal Business { get { return GetDecimal(Bag.ReturnHeader_Business); } set { Bag.ReturnHeader_Business = value; } }
    }
}
