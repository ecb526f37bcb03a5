/*
 * Exposes six decimal amounts of the formset's return header as read-write properties, each backed
 * by its own field on Bag. Reads pass through GetDecimal, while writes store the value straight
 * into the field.
 */
using Sollavo.Core;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        public decimal Pension
        {
            // The bag field is not returned directly; every getter in this file hands its field to
            // GetDecimal and returns that result.
            get => GetDecimal(Bag.ReturnHeader_Pension);
            // No check or rounding happens here, so any decimal, including zero or a negative
            // amount, goes into the bag as given.
            set => Bag.ReturnHeader_Pension = value;
        }

        public decimal Rents
        {
            get => GetDecimal(Bag.ReturnHeader_Rents);
            set => Bag.ReturnHeader_Rents = value;
        }

        /// <summary>
        /// Rents2 has its own bag field, separate from Rents, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public decimal Rents2
        {
            get => GetDecimal(Bag.ReturnHeader_Rents2);
            set => Bag.ReturnHeader_Rents2 = value;
        }

        public decimal Repairs
        {
            get => GetDecimal(Bag.ReturnHeader_Repairs);
            set => Bag.ReturnHeader_Repairs = value;
        }

        public decimal Royalties
        {
            get => GetDecimal(Bag.ReturnHeader_Royalties);
            set => Bag.ReturnHeader_Royalties = value;
        }

        public decimal Salaries
        {
            get => GetDecimal(Bag.ReturnHeader_Salaries);
            set => Bag.ReturnHeader_Salaries = value;
        }
    }
}
