/*
 * Exposes six decimal amounts of a formset as read-write properties that hold no state of their
 * own and sit on the shared Bag. Each getter passes its ReturnHeader field through GetDecimal,
 * while each setter assigns that same field directly, so no call order is needed.
 */
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor, IDynamicDescriptor<FormsetId>
    {
        public decimal GrossIncome
        {
            get
            {
                // The setter below bypasses GetDecimal, so a value read back is whatever
                // GetDecimal returns for the stored field.
                return GetDecimal(Bag.ReturnHeader_GrossIncome);
            }

            set
            {
                Bag.ReturnHeader_GrossIncome = value;
            }
        }

        public decimal IncomeTax
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_IncomeTax);
            }

            set
            {
                Bag.ReturnHeader_IncomeTax = value;
            }
        }

        public decimal Interest
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_Interest);
            }

            set
            {
                Bag.ReturnHeader_Interest = value;
            }
        }

        /// <summary>
        /// Interest2 has its own ReturnHeader_Interest2 field, separate from Interest, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public decimal Interest2
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_Interest2);
            }

            set
            {
                Bag.ReturnHeader_Interest2 = value;
            }
        }

        public decimal InterestExpenses
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_InterestExpenses);
            }

            set
            {
                Bag.ReturnHeader_InterestExpenses = value;
            }
        }

        public decimal MedicalExpenses
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_MedicalExpenses);
            }

            set
            {
                Bag.ReturnHeader_MedicalExpenses = value;
            }
        }
    }
}
