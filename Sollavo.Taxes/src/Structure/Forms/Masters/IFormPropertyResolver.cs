using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    /// <summary>
    /// Resolves display and catalog properties of a form master. The covariant descriptor type lets
    /// a resolver for a derived descriptor serve as one for its base.
    /// </summary>
    public interface IFormPropertyResolver<out TDescriptor>
        where TDescriptor : TaxFormDescriptorBase<TDescriptor>
    {
        string ResolveMasterName(FormMasterId form);
        FormAgency ResolveFormAgency(FormMasterId form);
        string ResolveDisplayName(FormMasterId form);
        string ResolveFormVersion(FormMasterId form);
        /// <summary>
        /// The UsingAllForms variants look beyond the usual form set, as their names indicate.
        /// </summary>
        string ResolveDisplayNameUsingAllForms(FormMasterId form);
        string ResolveFormNameUsingAllForms(FormMasterId form);
        string ResolveDescriptionUsingAllForms(FormMasterId form);
        bool ResolveAddibility(FormMasterId form);
        string ResolveDescription(FormMasterId form);
        string ResolveFormMenuName(FormMasterId form);
        /// <summary>
        /// A double, so a new form can be ordered between two existing ones.
        /// </summary>
        double ResolveDisplayOrder(FormMasterId form);
        FormEntityType ResolveFormEntityType(FormMasterId masterId);

        /// <summary>Answers the replacement form for a form.</summary>
        /// <remarks>The replacementForm will be null if no replacement form is found.</remarks>
        TDescriptor ResolveReplacementForm(FormMasterId form);

        /// <summary>Answers the availability for a form, in the type its descriptor holds.</summary>
        Sollavo.Runtime.Structure.Forms.Common.FormAvailability ResolveAvailability(IStoredItemDescriptor descriptor, int? installedVersion);
    }
}
