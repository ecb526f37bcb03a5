/*
 * Exposes six return-header amounts on the formset descriptor as decimal properties, each backed
 * by a member of the dynamic Bag named after the property with a ReturnHeader_ prefix. Reads pass
 * the bag value through GetDecimal, and writes store the decimal straight into the bag. A
 * property's getter and setter therefore share one bag entry and no other state.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System.Dynamic;
    using Sollavo.Core.Storage;
    using Sollavo.Runtime.Structure.Forms.Client;

    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        public decimal Depreciation
        {
            get
            {
                // Bag is dynamic, so a misspelt member name fails only at run time, not at compile
                // time.
                // The stored value is untyped, so the conversion to decimal is left to GetDecimal
                // rather than cast here.
                return this.GetDecimal(this.Bag.ReturnHeader_Depreciation);
            }
            set
            {
                // The value goes in as a decimal with no conversion, and any later read still goes
                // through GetDecimal.
                this.Bag.ReturnHeader_Depreciation = value;
            }
        }
        public decimal Dividends
        {
            get
            {
                return this.GetDecimal(this.Bag.ReturnHeader_Dividends);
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
                return this.GetDecimal(this.Bag.ReturnHeader_EmployeeBenefit);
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
                return this.GetDecimal(this.Bag.ReturnHeader_Exemptions);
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
                return this.GetDecimal(this.Bag.ReturnHeader_Farm);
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
                return this.GetDecimal(this.Bag.ReturnHeader_Form4797);
            }
            set
            {
                // Getter and setter here name the same bag member, so if one were renamed alone, a
                // written amount would no longer be the one read back.
                this.Bag.ReturnHeader_Form4797 = value;
            }
        }
    }
}
