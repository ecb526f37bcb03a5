namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System.Dynamic;
    using Sollavo.Core.Storage;
    using Sollavo.Runtime.Structure.Forms.Client;

    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        /// <summary>
        /// Each property maps one return-header amount onto a same-named ReturnHeader_ member of
        /// the dynamic Bag, so renaming a property does not rename the stored key; the bag key must
        /// be changed separately.
        /// </summary>
        public decimal Depreciation
        {
            get
            {
                // Bag is dynamic, so a misspelt member name fails only at run time, not at compile
                // time.
                var value = this.Bag.ReturnHeader_Depreciation;
                // The stored value is untyped, so the conversion to decimal is left to GetDecimal
                // rather than cast here.
                return this.GetDecimal(value);
            }
            set
            {
                // The decimal is written as is, so a later read gets it back through GetDecimal.
                this.Bag.ReturnHeader_Depreciation = value;
            }
        }
        public decimal Dividends
        {
            get
            {
                var value = this.Bag.ReturnHeader_Dividends;
                return this.GetDecimal(value);
            }
            set
            {
                this.Bag.ReturnHeader_Dividends = value;
            }
        }
        public decimal EmployeeBenefit
        {
            get
            {
                var value = this.Bag.ReturnHeader_EmployeeBenefit;
                return this.GetDecimal(value);
            }
            set
            {
                this.Bag.ReturnHeader_EmployeeBenefit = value;
            }
        }
        public decimal Exemptions
        {
            get
            {
                var value = this.Bag.ReturnHeader_Exemptions;
                return this.GetDecimal(value);
            }
            set
            {
                this.Bag.ReturnHeader_Exemptions = value;
            }
        }
        public decimal Farm
        {
            get
            {
                var value = this.Bag.ReturnHeader_Farm;
                return this.GetDecimal(value);
            }
            set
            {
                this.Bag.ReturnHeader_Farm = value;
            }
        }
        public decimal Form4797
        {
            get
            {
                var value = this.Bag.ReturnHeader_Form4797;
                return this.GetDecimal(value);
            }
            set
            {
                this.Bag.ReturnHeader_Form4797 = value;
            }
        }
    }
}
