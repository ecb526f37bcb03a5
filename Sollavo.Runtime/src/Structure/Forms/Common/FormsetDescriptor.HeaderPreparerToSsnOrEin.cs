/*
 * Exposes the formset's return-header text fields as string properties, each backed by its own Bag
 * entry; getters read the entry through GetString, while setters assign the given value straight
 * to that entry.
 */
using Newtonsoft.Json.Linq;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        public string Preparer { get { return GetString(Bag.ReturnHeader_Preparer); } set { Bag.ReturnHeader_Preparer = value; } }
        public string Telephone { get { return GetString(Bag.ReturnHeader_Telephone); } set { Bag.ReturnHeader_Telephone = value; } }
        public string Zip { get { return GetString(Bag.ReturnHeader_Zip); } set { Bag.ReturnHeader_Zip = value; } }

        /// <summary>
        /// The spouse's first and last names live in separate Bag entries, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public string SpouseFirstName { get { return GetString(Bag.ReturnHeader_SpouseFirstName); } set { Bag.ReturnHeader_SpouseFirstName = value; } }
        public string SpouseLastName { get { return GetString(Bag.ReturnHeader_SpouseLastName); } set { Bag.ReturnHeader_SpouseLastName = value; } }

        /// <summary>
        /// One entry holds either number kind; the setter stores whatever string it receives
        /// without checking its format.
        /// </summary>
        public string SsnOrEin { get { return GetString(Bag.ReturnHeader_SsnOrEin); } set { Bag.ReturnHeader_SsnOrEin = value; } }
    }
}
