using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Taxes;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Infrastructure.Taxes
{
    /// <summary>
    /// Provides forms properties (like name, versions, installed, etc.) for the <see cref="IFormMasterDescriptor"/>
    /// </summary>
    /// <remarks>
    /// This class is resolve form properties from <see cref="IFormPropertiesLoader"/> and map it for <see cref="TaxFormDescriptor"/>
    /// </remarks>
    public partial class FormPropertyResolver : IFormPropertyResolverEx<TaxFormDescriptor>
    {
        private readonly IFormPropertiesLoader _formPropertiesLoader;
        private IFormMasterRepository _repository;
        private bool _subscribed;
        private IDisposable _repoUpdateSubscription;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormPropertyResolver"/> class.
        /// </summary>
        /// <param name="formPropertiesLoader">The form properties loader.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="formPropertiesLoader"/> is <see langword="null"/>.</exception>
        public FormPropertyResolver(IFormPropertiesLoader formPropertiesLoader)
        {
            if (formPropertiesLoader == null)
            {
                throw new ArgumentNullException("formPropertiesLoader", "formPropertiesLoader is null.");
            }

            _formPropertiesLoader = formPropertiesLoader;
        }

        public string ResolveMasterName(FormMasterId form)
        {
            // Unlike the other Resolve methods, this one has no null check on the descriptor, so
            // an unknown form fails here instead of returning a default.
            return GetDescriptor(form).Metadata[FormMasterMetadata.MasterName].AsString;
        }

        public FormAgency ResolveFormAgency(FormMasterId form)
        {
            var masterDescriptor = GetDescriptor(form);
            if (masterDescriptor == null)
            {
                // Unknown forms get agency level None with an empty code.
                return new FormAgency(FormAgencyLevel.None, string.Empty);
            }

            var masterName = masterDescriptor.Metadata[FormMasterMetadata.MasterName].AsString;
            // The agency comes from the form group; for state and local groups the first two
            // letters of the master name, upper-cased, become the agency code.
            return GetAgency(masterDescriptor.Metadata[FormMasterMetadata.FormGroup].AsString, masterName);
        }

        /// <summary>
        /// Resolve the display name of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the display name of the specified master form, an empty string when not found</returns>
        public string ResolveDisplayName(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor != null ? descriptor.Metadata[FormMasterMetadata.FormName].AsString : string.Empty;
        }

        /// <summary>
        /// Resolve form version of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the form version of the specified master form, an empty string when not found</returns>
        public string ResolveFormVersion(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor != null ? descriptor.Metadata[FormMasterMetadata.FormVer].AsString : string.Empty;
        }

        /// <summary>
        /// Resolve name of the specified master form using all available forms
        /// </summary>
        /// <remarks>
        /// This method uses all available forms (completed, prepped, psuedo-dynamic, docket). The master form properties only includes the forms with the highest revision of every available form. 
        /// </remarks>
        /// <param name="form">An identifier of the master form</param>
        /// <returns>Return the form display name of the specified master form, <see langword="null" /> reference when not found</returns>
        public string ResolveDisplayNameUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.FormName);
        }

        /// <summary>
        /// Resolve menu name of the specified master form using all available forms
        /// </summary>
        /// <remarks>
        /// This method uses all available forms (completed, prepped, psuedo-dynamic, docket). The master form properties only includes the forms with the highest revision of every available form. 
        /// </remarks>
        /// <param name="form">An identifier of the master form</param>
        /// <returns>Return the form name of the specified master form, <see langword="null" /> reference when not found</returns>
        public string ResolveFormNameUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.MenuName);
        }

        /// <summary>
        /// Resolve whether the specified master form is available to use for adding
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return <see langword="true" /> when the master form is available to use for adding; otherwise, <see langword="false" /></returns>
        public bool ResolveAddibility(FormMasterId masterId)
        {
            return GetAddable(GetDescriptor(masterId));
        }

        /// <summary>
        /// Resolve the form name of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the form name of the specified master form, an empty string when not found</returns>
        public string ResolveFormMenuName(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor != null ? descriptor.Metadata[FormMasterMetadata.MenuName].AsString : string.Empty;
        }

        /// <summary>
        /// Resolve the description of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the description of the specified master form, <see langword="null"/> reference when not found</returns>
        public string ResolveDescription(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor == null ? null : descriptor.Metadata[FormMasterMetadata.FormDescription].AsString;
        }

        /// <summary>
        /// Resolve description of the specified master form using all available forms
        /// </summary>
        /// <remarks>
        /// This method uses all available forms (completed, prepped, psuedo-dynamic, docket). The master form properties only includes the forms with the highest revision of every available form.
        /// </remarks>
        /// <param name="form">An identifier of the master form</param>
        /// <returns>Return the form description of the specified master form, <see langword="null" /> reference when not found</returns>
        public string ResolveDescriptionUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.FormDescription);
        }

        /// <summary>
        /// Resolve the display order of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the display order of the specified master form, <c>0</c> when not found</returns>
        public double ResolveDisplayOrder(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor?.Metadata[FormMasterMetadata.TabOrder].AsDouble ?? 0;
        }

        /// <summary>
        /// Resolve the print sequence of the specified master form from the master form properties
        /// </summary>
        /// <param name="masterId">An identifier of the master form</param>
        /// <returns>Return the print sequence of the specified master form, <c>0</c> when not found</returns>
        public double ResolvePrintSequence(FormMasterId masterId)
        {
            return GetDescriptor(masterId)?.Metadata[FormMasterMetadata.PrintSequence].AsDouble ?? 0;
        }

        /// <summary>
        /// Resolve the replacement of the specified master form from the master form properties.
        /// </summary>
        /// <param name="masterId">An identifier of the master form.</param>
        /// <returns>Return the replacement of the specified master form, <see langword="null"/> reference when not found.</returns>
        /// <remarks>This method obsolete and will always return null.</remarks>
        [Obsolete("This method will always return null")]
        [CanBeNull]
        public TaxFormDescriptor ResolveReplacementForm(FormMasterId masterId)
        {
            return null;
        }

        /// <summary>
        /// Resolve FormEntityType
        /// </summary>
        /// <param name="masterId">The master identifier.</param>
        /// <returns>Returns the form entity type.</returns>
        public FormEntityType ResolveFormEntityType(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);
            return descriptor != null ? GetFormEntityType(descriptor) : FormEntityType.None;
        }

        public FormAvailability ResolveAvailability(IStoredItemDescriptor descriptor, int? installedVersion)
        {
            return GetAvailability(descriptor, installedVersion);
        }

        public static FormAvailability GetAvailability(IStoredItemDescriptor descriptor, int? installedVersion)
        {
            // -1 marks "no LatestRev in metadata", so any installed version other than 0 counts as
            // up to date against it.
            int installableVersion = descriptor.Metadata.HasValue(FormMasterMetadata.LatestRev) ? descriptor.Metadata.GetValue(FormMasterMetadata.LatestRev).AsInt32 : -1;

            if (installedVersion.HasValue)
            {
                // An installed version of 0 is treated like no installed version and falls through
                // to Install or Unlocked.
                if (installedVersion != 0)
                {
                    // Example: installed 3 with LatestRev 5 gives Update; installed 5 or 6 gives
                    // None.
                    if (installedVersion >= installableVersion)
                    {
                        return FormAvailability.None;
                    }

                    return FormAvailability.Update;
                }
            }
            
            // Install needs a positive LatestRev; LatestRev 0 or missing yields Unlocked.
            return installableVersion > 0 ? FormAvailability.Install : FormAvailability.Unlocked;
        }

        public static bool GetAddable(IHasMetadata descriptor)
        {
            // Group "h" forms cannot be added.
            if (descriptor.Metadata.HasValue(FormMasterMetadata.FormGroup)
                && descriptor.Metadata.GetValue(FormMasterMetadata.FormGroup).AsString == "h")
            {
                return false;
            }

            if (descriptor.Metadata.HasValue(FormMasterMetadata.Flag)
                && descriptor.Metadata.GetValue(FormMasterMetadata.Flag).AsString.ContainsIgnoreCase(",Hide,"))
            {
                return false;
            }

            return true;
        }

        public static int GetFormIsClientDoc(IHasMetadata descriptor)
        {
            // -1 means the metadata has no client-document value; the print, duplex and
            // sheet-count getters use -1 the same way.
            return descriptor.Metadata.HasValue(FormMasterMetadata.FormIsClientDocument)
                ? descriptor.Metadata.GetValue(FormMasterMetadata.FormIsClientDocument).AsInt32
                : -1;
        }

        public static FormEntityType GetFormEntityType(IHasMetadata descriptor)
        {
            var masterName = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.MasterName, string.Empty).AsString;
            return GetFormEntityType(descriptor, masterName);
        }
 
        private static FormEntityType GetFormEntityType(IHasMetadata descriptor, string masterName)
        {
            return GetFormEntityType(descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.FormType, string.Empty).AsString, masterName);
        }

        public static FormEntityType GetFormEntityType(string formType, string masterName)
        {
            // This master name always maps to None, whatever its form type says.
            if (masterName == "_INFOWKS")  
            {
                return FormEntityType.None;
            }

            // A form type that is not an enum member name or number is mapped through
            // FormEntityTypeHelper instead.
            if (!Enum.TryParse(formType, out FormEntityType entityType))
            {
                entityType = FormEntityTypeHelper.GetEntityTypeFromFormType(formType);
            }

            return entityType;
        }

        public static FormAgency GetAgency(string formGroup, string formName)
        {
            if (formGroup == "f")
            {
                return new FormAgency(FormAgencyLevel.Federal);
            }

            if (formGroup == "s")
            {
                // Substring(0, 2) throws for master names shorter than two characters.
                return new FormAgency(FormAgencyLevel.State, formName.Substring(0, 2).ToUpper());
            }
            if (formGroup == "l")
            {
                return new FormAgency(FormAgencyLevel.Local, formName.Substring(0, 2).ToUpper());
            }

            return new FormAgency(FormAgencyLevel.None);
        }

        public static int GetPrintPrepCopy(IHasMetadata descriptor)
        {
            return descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.PrintPrepCopy, -1).AsInt32;
        }

        public static int GetPrintCustCopy(IHasMetadata descriptor)
        {
            return descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.PrintCustCopy, -1).AsInt32;
        }

        public static int GetPrintFilingCopy(IHasMetadata descriptor)
        {
            return descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.PrintFilingCopy, -1).AsInt32;
        }

        public static int GetApproved(IHasMetadata descriptor)
        {
            // Missing or non-integer approval values both count as 1.
            var approval = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.Approved, 1).TryAsInt32;
            return approval.IsSuccess ? approval.Value : 1;
        }

        public static Dictionary<FormCountCategory, int> GetFormSheetCounts(IHasMetadata descriptor)
        {
            var results = new Dictionary<FormCountCategory, int>();
            string[] formSheetSplit = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.FormSheetCounts, Variant.EmptyString).AsString.Split(',');
            AddSheetCount(FormCountCategory.Pages, formSheetSplit, results);
            AddSheetCount(FormCountCategory.Worksheets, formSheetSplit, results);
            AddSheetCount(FormCountCategory.Statements, formSheetSplit, results);
            AddSheetCount(FormCountCategory.Details, formSheetSplit, results);

            return results;
        }

        private static void AddSheetCount(FormCountCategory category, string[] split, Dictionary<FormCountCategory, int> container)
        {
            int result = -1;
            // The enum value doubles as the index into the comma-separated list, so index 0 is
            // never read. Example: "x,2,5,1,0" gives Pages=2, Worksheets=5, Statements=1,
            // Details=0.
            int pos = (int)category;
            // A list too short for this position leaves -1; a present but non-numeric entry
            // becomes 0, because int.TryParse sets its out value to 0 on failure.
            if (split.Length >= pos + 1)
            {
                int.TryParse(split[pos], out result);
            }

            container[category] = result;
        }

        private static int GetPrintDuplexCopy(IHasMetadata descriptor)
        {
            return descriptor.Metadata.HasValue(FormMasterMetadata.PrintDuplex)
                ? descriptor.Metadata.GetValue(FormMasterMetadata.PrintDuplex).AsInt32 
                : -1;
        }

        /// <summary>
        /// Gets an available form descriptors.
        /// </summary>
        /// <param name="formset">The formset.</param>
        /// <param name="includeHiddenForms">Should include hidden forms in result. When <c>false</c>, shows only the non hidden forms.</param>
        /// <returns>Return the available form descriptors.</returns>
        public IEnumerable<TaxFormDescriptor> GetAvailableDescriptors(IFormset formset, bool includeHiddenForms)
        {
            EnsureFormPropertiesMapIsLoaded();

            // With includeHiddenForms false, forms that GetAddable rejects (group "h" or a Hide
            // flag) are left out.
            var installedDescriptors = includeHiddenForms
                ? _formPropertiesLoader.AvailableDescriptors().AsEnumerable()
                : _formPropertiesLoader.AvailableDescriptors().AsEnumerable().Where(d => GetAddable(d));

            // Keeps one descriptor per name, the one with the highest version, in name order;
            // Single throws if two distinct descriptors share that highest version.
            var availableMasterDescriptors = _repository.Descriptors
                .AsEnumerable()
                .GroupBy(d => d.Id.Name)
                .Select(g => g.MaxBy(d => d.Id.Version).Distinct().Single()).OrderBy(x => x.Id.Name);

            var sortedNames = new Dictionary<string, int>();
            foreach (var m in availableMasterDescriptors)
            {
                // Add throws on a duplicate name, which the grouping above rules out. A missing
                // version is stored as 0.
                sortedNames.Add(m.Id.Name, m.Id.Version.GetValueOrDefault());
            }

            // A null formset leaves this list null, and then every non-signature form gets
            // CanDuplicate false.
            var nonDuplicatableForms = formset == null ? null : formset.Forms
                .Where(f => !f.CanDuplicate(false))
                .Select(f => Path.GetFileNameWithoutExtension(f.MasterName))
                .ToList();
            
            // anyVersionInstalled matches the loader's Id string against repository names;
            // unmatched forms get latestVersion 0, which GetAvailability treats as not installed.
            return installedDescriptors.Select(ad => new
                {
                    ad, 
                    anyVersionInstalled = sortedNames.ContainsKey(ad.Id.AsString)
                })
                .Select(d => new { d, latestVersion = d.anyVersionInstalled ? sortedNames[d.ad.Id.AsString] : 0 })
                .Select(d => MasterToTaxFormDescriptor(d.d.ad, d.d.anyVersionInstalled, d.latestVersion, nonDuplicatableForms));
        }

        /// <summary>
        /// Get all available descriptors that can be added to the formset
        /// </summary>
        /// <param name="formset">The formset</param>
        /// <returns>Return all available descriptor that can be added to the formset</returns>
        public IEnumerable<TaxFormDescriptor> GetAddableDescriptors(IFormset formset)
        {
            EnsureFormPropertiesMapIsLoaded();

            // Unlike GetAvailableDescriptors, a null formset here throws instead of being
            // tolerated.
            List<string> nonDuplicatableForms = formset
                .Forms
                .Where(f => !f.CanDuplicate(false))
                .Select(f => Path.GetFileNameWithoutExtension(f.MasterName))
                .ToList();

            return GetAddableFormMasterDescriptors(formset)
                .Select(x => MasterToTaxFormDescriptor(x, nonDuplicatableForms));
        }

        private IFormMasterDescriptor GetDescriptor(FormMasterId id)
        {
            // Only an id carrying both version and period is looked up exactly; otherwise the
            // lookup goes by name alone.
            if (id.Version.HasValue && id.Period.HasValue)
            {
                EnsureFormPropertiesMapIsLoaded();
                return _repository.GetDescriptorById(id);
            }

            return GetDescriptor(id.Name);
        }

        private IFormMasterDescriptor GetDescriptor(string name)
        {
            EnsureFormPropertiesMapIsLoaded();
            return _repository.GetDescriptorByName(name);
        }

        private string ResolveFormNameOrDescriptionUsingAllForms(FormMasterId form, MetadataKey key)
        {
            EnsureFormPropertiesMapIsLoaded();

            // Searches every form the loader offers, not only the repository's highest revisions,
            // and returns the first whose Id string equals the name.
            var formDescriptor = _formPropertiesLoader.AvailableDescriptors().AsEnumerable()?.FirstOrDefault(d => d.Id.AsString == form.Name);
            return formDescriptor?.Metadata[key].AsString;
        }

        private TaxFormDescriptor MasterToTaxFormDescriptor(IDescriptor<FormMasterId> descriptor, ICollection<string> nonDuplicatableForms)
        {
            EnsureFormPropertiesMapIsLoaded();

            IMetadata metadata = descriptor.Metadata;
            string masterName = metadata[FormMasterMetadata.MasterName].AsString;
            
            var isSignature = masterName.StartsWith("_");
            // && binds tighter than ||, so signature forms (name starting "_") can always
            // duplicate; others only when a list exists and does not name them.
            var canDuplicate = isSignature || nonDuplicatableForms != null && !nonDuplicatableForms.Contains(masterName);

            var sheetCounts = GetFormSheetCounts(descriptor);
            
            return new TaxFormDescriptor
                {
                    MasterId = descriptor.Id, 
                    Description = metadata[FormMasterMetadata.FormDescription].AsString,
                    Mastername = masterName, 
                    Name = metadata[FormMasterMetadata.MenuName].AsString, 
                    Availability = FormAvailability.None, 
                    Agency = GetAgency(metadata[FormMasterMetadata.FormGroup].AsString, masterName), 
                    EntityType = GetFormEntityType(descriptor, masterName),
                    IsSignature = isSignature,
                    CanDuplicate = canDuplicate,
                    Period = metadata[FormMasterMetadata.Period].AsInt32, 
                    DisplayOrder = metadata[FormMasterMetadata.TabOrder].AsDouble, 
                    PrintOrder = metadata[FormMasterMetadata.PrintSequence].AsDouble,
                    PrintFilingCopy = GetPrintFilingCopy(descriptor), 
                    PrintPrepCopy = GetPrintPrepCopy(descriptor), 
                    PrintCustCopy = GetPrintCustCopy(descriptor), 
                    FormWorksheetsCount = sheetCounts[FormCountCategory.Worksheets], 
                    FormStatementsCount = sheetCounts[FormCountCategory.Statements], 
                    FormPagesCount = sheetCounts[FormCountCategory.Pages],
                    FormDetailsCount = sheetCounts[FormCountCategory.Details], 
                    FormIsClientDoc = GetFormIsClientDoc(descriptor), 
                    IsAddable = GetAddable(descriptor), 
                    InstructionVersion = metadata[FormMasterMetadata.PdfVer].AsInt32,
                    HasInstruction = metadata[FormMasterMetadata.HasInstruction].AsInt32,
                    PrintDuplexCopy = GetPrintDuplexCopy(descriptor),
                    FormChildOfs = metadata[FormMasterMetadata.ChildOf].AsString.Split(
                        new[] { ',' }, 
                        StringSplitOptions.RemoveEmptyEntries),
                    Approved = GetApproved(descriptor)
                };
        }

        public TaxFormDescriptor MasterToTaxFormDescriptor(IStoredItemDescriptor descriptor, bool installed, int latestInstalledVersion, IEnumerable<string> nonDuplicatableForms = null)
        {
            EnsureFormPropertiesMapIsLoaded();

            IMetadata metadata = descriptor.Metadata;
            string masterName = metadata[FormMasterMetadata.MasterName].AsString;
            var isSignature = masterName.StartsWith("_");
            bool isMainForm = metadata.HasValue(FormMasterMetadata.MainForm) && metadata[FormMasterMetadata.MainForm].AsString == "1";

            var year = metadata[FormMasterMetadata.Year].AsInt32;
            var period = metadata[FormMasterMetadata.Period].AsInt32;

            // When the period is 0 in metadata of an installed form,
            // we will get the period from master ID.
            if (installed && period == 0)
            {
                // _repository is non-null here because EnsureFormPropertiesMapIsLoaded ran at the
                // top of this method.
                IFormMasterDescriptor descriptorM = _repository.GetDescriptorByName(masterName);
                if (descriptorM != null)
                {
                    if (descriptorM.Id.Period != null)
                    {
                        period = descriptorM.Id.Period.Value;
                    }
                }
            }

            var masterId = FormMasterId.Create(year, masterName, period);
            
            var canDuplicate = isSignature || nonDuplicatableForms != null && !nonDuplicatableForms.Contains(masterName);

            var sheetCounts = GetFormSheetCounts(descriptor);

            return new TaxFormDescriptor
                {
                    MasterId = masterId, 
                    Description = metadata[FormMasterMetadata.FormDescription].AsString,
                    Mastername = masterName, 
                    Name = metadata[FormMasterMetadata.MenuName].AsString, 
                    Availability = GetAvailability(descriptor, latestInstalledVersion), 
                    Agency = GetAgency(metadata[FormMasterMetadata.FormGroup].AsString, masterName), 
                    EntityType = GetFormEntityType(descriptor, masterName),
                    IsSignature = isSignature, 
                    CanDuplicate = canDuplicate, 
                    Period = period, 
                    DisplayOrder = metadata[FormMasterMetadata.TabOrder].AsDouble, 
                    PrintOrder = metadata[FormMasterMetadata.PrintSequence].AsDouble,
                    PrintFilingCopy = GetPrintFilingCopy(descriptor), 
                    PrintPrepCopy = GetPrintPrepCopy(descriptor), 
                    PrintCustCopy = GetPrintCustCopy(descriptor), 
                    FormWorksheetsCount = sheetCounts[FormCountCategory.Worksheets], 
                    FormStatementsCount = sheetCounts[FormCountCategory.Statements], 
                    FormPagesCount = sheetCounts[FormCountCategory.Pages],
                    FormDetailsCount = sheetCounts[FormCountCategory.Details], 
                    FormIsClientDoc = GetFormIsClientDoc(descriptor), 
                    IsAddable = GetAddable(descriptor), 
                    InstructionVersion = metadata[FormMasterMetadata.PdfVer].AsInt32,
                    HasInstruction = metadata[FormMasterMetadata.HasInstruction].AsInt32,
                    PrintDuplexCopy = GetPrintDuplexCopy(descriptor),
                    FormChildOfs = metadata[FormMasterMetadata.ChildOf].AsString.Split(
                        new[] { ',' }, 
                        StringSplitOptions.RemoveEmptyEntries),
                    Approved = GetApproved(descriptor),
                    IsMainForm = isMainForm
                };
        }

        /// <summary>
        /// Ensures the form properties map is loaded. Otherwise, call <see cref="IFormPropertiesLoader.LoadFormPropertiesMap"/>
        /// </summary>
        private void EnsureFormPropertiesMapIsLoaded()
        {
            // The repository is loaded lazily and cached; ResetProperties clears it so the next
            // call reloads it.
            if (_repository == null)
            {
                _repository = _formPropertiesLoader.LoadFormPropertiesMap();

                // Subscribes at most once per load, and only when the repository exposes an update
                // stream.
                if (!_subscribed && _repository.RepositoryUpdated != null)
                {
                    _repoUpdateSubscription = _repository.RepositoryUpdated.Subscribe(f =>
                    {
                        ResetProperties();
                    });

                    _subscribed = true;
                }
            }
        }
        /// <summary>
        /// Runs from the update notification: unsubscribes and drops the cache, so the next lookup
        /// loads a fresh repository and subscribes to it again.
        /// </summary>
        private void ResetProperties() 
        {
            _subscribed = false;
            // _repoUpdateSubscription is set together with _subscribed, and this method is only
            // reached through that subscription.
            _repoUpdateSubscription.Dispose();
            _repository = null;
        }

        /// <summary>
        /// Values are positions in the comma-separated sheet count metadata, so renumbering them
        /// changes which entry each count reads.
        /// </summary>
        public enum FormCountCategory
        {
            Pages = 1,
            Worksheets = 2,
            Statements = 3,
            Details = 4,
        }
    }
}
