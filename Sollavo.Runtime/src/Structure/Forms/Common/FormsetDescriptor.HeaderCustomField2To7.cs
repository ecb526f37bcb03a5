/*
 * Exposes six header string properties of the formset, each backed by the matching
 * ReturnHeader_CustomField entry in Bag. Reads pass the stored entry through GetString, and writes
 * assign the given value straight to the entry.
 */
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        public string CustomField2
        {
            // A read returns whatever GetString yields for the stored entry, which need not be the
            // exact string last assigned.
            get { return GetString(Bag.ReturnHeader_CustomField2); }
            set { Bag.ReturnHeader_CustomField2 = value; }
        }

        public string CustomField3
        {
            get { return GetString(Bag.ReturnHeader_CustomField3); }
            set { Bag.ReturnHeader_CustomField3 = value; }
        }

        public string CustomField4
        {
            get { return GetString(Bag.ReturnHeader_CustomField4); }
            set { Bag.ReturnHeader_CustomField4 = value; }
        }

        public string CustomField5
        {
            get { return GetString(Bag.ReturnHeader_CustomField5); }
            set { Bag.ReturnHeader_CustomField5 = value; }
        }

        public string CustomField6
        {
            get { return GetString(Bag.ReturnHeader_CustomField6); }
            set { Bag.ReturnHeader_CustomField6 = value; }
        }

        public string CustomField7
        {
            get { return GetString(Bag.ReturnHeader_CustomField7); }
            // Writes assign to Bag without going through GetString.
            set { Bag.ReturnHeader_CustomField7 = value; }
        }
    }
}
