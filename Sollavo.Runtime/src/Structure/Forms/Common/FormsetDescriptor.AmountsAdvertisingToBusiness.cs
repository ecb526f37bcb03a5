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
        /// Each property maps to a bag member named "ReturnHeader_" plus the property name;
        /// renaming either side silently breaks the pairing, since dynamic binding fails only at
        /// run time. The setter stores the raw decimal, while reads always go through GetDecimal.
        /// </summary>
        public decimal Advertising { get { return GetDecimal(((dynamic)Bag).ReturnHeader_Advertising); } set { ((dynamic)Bag).ReturnHeader_Advertising = value; } }

        /// <summary>
        /// Same "ReturnHeader_" naming rule: the bag key is ReturnHeader_AGI, not an expanded name.
        /// </summary>
        public decimal AGI { get { return GetDecimal(((dynamic)Bag).ReturnHeader_AGI); } set { ((dynamic)Bag).ReturnHeader_AGI = value; } }

        public decimal AmountBilled { get { return GetDecimal(((dynamic)Bag).ReturnHeader_AmountBilled); } set { ((dynamic)Bag).ReturnHeader_AmountBilled = value; } }

        public decimal AmountPaid { get { return GetDecimal(((dynamic)Bag).ReturnHeader_AmountPaid); } set { ((dynamic)Bag).ReturnHeader_AmountPaid = value; } }

        public decimal BadDebts { get { return GetDecimal(((dynamic)Bag).ReturnHeader_BadDebts); } set { ((dynamic)Bag).ReturnHeader_BadDebts = value; } }

        public decimal Business { get { return GetDecimal(((dynamic)Bag).ReturnHeader_Business); } set { ((dynamic)Bag).ReturnHeader_Business = value; } }
    }
}
