/*
 * Exposes six decimal ReturnHeader values of the formset as properties, each reading its Bag field
 * through GetDecimal and writing straight back to that same field.
 */
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        #region ReturnHeader
        public decimal TotalDeductions
        {
            // Reading passes the stored field through GetDecimal, whereas the setter assigns the
            // field directly without that call.
            get { return GetDecimal(Bag.ReturnHeader_TotalDeductions); }
            set { Bag.ReturnHeader_TotalDeductions = value; }
        }

        /// <summary>
        /// TotalDeductions, TotalDeductions2 and TotalDeductions3 each have their own Bag field, so
        /// setting one leaves the other two unchanged.
        /// </summary>
        public decimal TotalDeductions2
        {
            get { return GetDecimal(Bag.ReturnHeader_TotalDeductions2); }
            set { Bag.ReturnHeader_TotalDeductions2 = value; }
        }

        public decimal TotalDeductions3
        {
            get { return GetDecimal(Bag.ReturnHeader_TotalDeductions3); }
            set { Bag.ReturnHeader_TotalDeductions3 = value; }
        }

        public decimal TotalIncome
        {
            get { return GetDecimal(Bag.ReturnHeader_TotalIncome); }
            set { Bag.ReturnHeader_TotalIncome = value; }
        }

        public decimal TotalTax
        {
            get { return GetDecimal(Bag.ReturnHeader_TotalTax); }
            set { Bag.ReturnHeader_TotalTax = value; }
        }

        public decimal Wages
        {
            get { return GetDecimal(Bag.ReturnHeader_Wages); }
            set { Bag.ReturnHeader_Wages = value; }
        }
        #endregion

    }
}
