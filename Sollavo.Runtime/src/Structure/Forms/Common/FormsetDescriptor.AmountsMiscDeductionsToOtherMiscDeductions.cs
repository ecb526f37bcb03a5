/*
 * Exposes six return-header amounts of the formset descriptor as decimal properties, each read
 * from and written to its own same-named ReturnHeader_ entry in the descriptor's Bag.
 */
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Serialization;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        /// <summary>
        /// The getter passes the stored Bag value through GetDecimal instead of returning it
        /// directly, while the setter stores the given decimal as it is; the other five properties
        /// follow this same pattern.
        /// </summary>
        public decimal MiscDeductions
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_MiscDeductions);
            }

            set
            {
                Bag.ReturnHeader_MiscDeductions = value;
            }
        }
        public decimal NetSales
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_NetSales);
            }

            set
            {
                Bag.ReturnHeader_NetSales = value;
            }
        }
        public decimal OfficersCompensation
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_OfficersCompensation);
            }

            set
            {
                Bag.ReturnHeader_OfficersCompensation = value;
            }
        }

        /// <summary>
        /// OtherDeductions has its own Bag entry, separate from both MiscDeductions and
        /// OtherMiscDeductions.
        /// </summary>
        public decimal OtherDeductions
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_OtherDeductions);
            }

            set
            {
                Bag.ReturnHeader_OtherDeductions = value;
            }
        }
        public decimal OtherIncome
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_OtherIncome);
            }

            set
            {
                Bag.ReturnHeader_OtherIncome = value;
            }
        }
        /// <summary>
        /// OtherMiscDeductions is stored apart from MiscDeductions, so setting one leaves the
        /// other's value unchanged.
        /// </summary>
        public decimal OtherMiscDeductions
        {
            get
            {
                return GetDecimal(Bag.ReturnHeader_OtherMiscDeductions);
            }

            set
            {
                Bag.ReturnHeader_OtherMiscDeductions = value;
            }
        }
    }
}
