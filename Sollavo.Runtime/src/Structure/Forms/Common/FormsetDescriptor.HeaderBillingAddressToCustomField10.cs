/*
 * Exposes six return-header text values of the formset descriptor as string properties, each
 * backed by the matching ReturnHeader_ member of Bag. Reads pass the stored value through
 * GetString, while writes assign the incoming value to Bag unchanged, so these properties hold no
 * state of their own.
 */
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        public string BillingAddress
        {
            get { return GetString(Bag.ReturnHeader_BillingAddress); }
            // The setter skips GetString, so whatever is assigned, null included, is exactly what
            // Bag holds.
            set { Bag.ReturnHeader_BillingAddress = value; }
        }
        public string CityStateZip
        {
            get { return GetString(Bag.ReturnHeader_CityStateZip); }
            set { Bag.ReturnHeader_CityStateZip = value; }
        }
        public string ClientNumber
        {
            get { return GetString(Bag.ReturnHeader_ClientNumber); }
            set { Bag.ReturnHeader_ClientNumber = value; }
        }
        public string Company
        {
            get { return GetString(Bag.ReturnHeader_Company); }
            set { Bag.ReturnHeader_Company = value; }
        }
        public string CustomField1
        {
            get { return GetString(Bag.ReturnHeader_CustomField1); }
            set { Bag.ReturnHeader_CustomField1 = value; }
        }
        public string CustomField10
        {
            // As in every property here, the getter and setter must name the same Bag member, or a
            // written value would not read back.
            get { return GetString(Bag.ReturnHeader_CustomField10); }
            set { Bag.ReturnHeader_CustomField10 = value; }
        }
    }
}
