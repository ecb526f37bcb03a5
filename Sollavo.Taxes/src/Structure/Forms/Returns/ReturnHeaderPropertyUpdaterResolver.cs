/*
 * Picks the metadata updater for a formset from the entity type the catalog assigns to it,
 * creating a new updater on every call.
 */
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters;
using Sollavo.Runtime.Forms;

namespace Sollavo.Taxes.Structure.Forms.Returns
{
    public class ReturnHeaderPropertyUpdaterResolver<TDescriptor> where TDescriptor : TaxFormDescriptorBase<TDescriptor>
    {
        /// <summary>
        /// The catalog is used only to classify the formset's type.
        /// </summary>
        private readonly IUserAddableFormDescriptorCatalog<TDescriptor> _catalog;

        public ReturnHeaderPropertyUpdaterResolver(IUserAddableFormDescriptorCatalog<TDescriptor> catalog)
        {
            _catalog = catalog;
        }

        public IMetadataUpdater GetUpdater(IFormset formset)
        {
            var taxFormType = formset.GetFormsetType(_catalog);

            // Cases match exact combined values, so S_Corp without Corporate, or any combination
            // not listed, falls to the default and gets only the generic fields.
            switch (taxFormType)
            {
                case FormEntityType.Individual:
                    return new IndividualMetadataUpdater(); 
                case FormEntityType.S_Corp | FormEntityType.Corporate:
                case FormEntityType.C_Corp | FormEntityType.Corporate:
                case FormEntityType.C_Corp | FormEntityType.Corporate | FormEntityType.NonProfit:
                    return new CorperateMetadataUpdater();
                case FormEntityType.Fiduciary:
                    return new FiduciaryMetadataUpdater();
                case FormEntityType.Partnership:
                    return new PartnershipMetadataUpdater(); 
                // None and Payroll share one updater type.
                case FormEntityType.None:
                case FormEntityType.Payroll:
                    return new TaxFormMetadataUpdater();
                default:
                    return new GenericMetadataUpdater();
            }
        }
    }
}
