/*
 * Gives the formset descriptor six decimal amounts from the return header, from taxable income to
 * tax refund, as properties over the shared Bag. Each setter changes the same Bag field that its
 * matching getter reads.
 */
using System.Linq;
using Sollavo.Core.Identity;
using Sollavo.Core.Storage;
using Sollavo.Core.Metadata;
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        #region FormsetDescriptor feature properties
        // feature properties are read from the Bag through GetDecimal and written back to it as they are
        public decimal TaxableIncome
        {
            get => this.GetDecimal(Bag.ReturnHeader_TaxableIncome);
            // The setter assigns the Bag field directly and skips GetDecimal, so any handling
            // GetDecimal applies on reads is not applied on writes.
            set => Bag.ReturnHeader_TaxableIncome = value;
        }

        public decimal TaxBracket
        {
            get => this.GetDecimal(Bag.ReturnHeader_TaxBracket);
            set => Bag.ReturnHeader_TaxBracket = value;
        }

        public decimal Taxes
        {
            get => this.GetDecimal(Bag.ReturnHeader_Taxes);
            set => Bag.ReturnHeader_Taxes = value;
        }

        /// <summary>
        /// Taxes2 has its own ReturnHeader_Taxes2 field, apart from Taxes.
        /// </summary>
        public decimal Taxes2
        {
            get => this.GetDecimal(Bag.ReturnHeader_Taxes2);
            set => Bag.ReturnHeader_Taxes2 = value;
        }

        /// <summary>
        /// No amount here is derived from another, so TaxOwed and TaxRefund hold whatever was last
        /// set.
        /// </summary>
        public decimal TaxOwed
        {
            get => this.GetDecimal(Bag.ReturnHeader_TaxOwed);
            set => Bag.ReturnHeader_TaxOwed = value;
        }

        public decimal TaxRefund
        {
            get => this.GetDecimal(Bag.ReturnHeader_TaxRefund);
            set => Bag.ReturnHeader_TaxRefund = value;
        }
        #endregion
    }
}
