/*
 * Answers questions about tax form masters (names, versions, agency, entity and record type,
 * availability, print and sheet settings) by reading metadata keys from descriptors, and builds
 * TaxFormDescriptor objects for form catalogs. Installed masters come from a repository that the
 * properties loader supplies lazily on first use; when that repository signals an update, the
 * cached copy is dropped and the next call loads it again. Lookups by FormMasterId go through
 * GetDescriptor, which uses an exact id when version and period are both set and otherwise looks
 * up by year and name. Catalog listings merge the loader's available descriptors with the highest
 * installed version of each name and year to work out availability. The static helpers turn raw
 * metadata into typed values, mostly returning -1 or 0 when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Core.Identity;
using Sollavo.Runtime.Presentation;
using Sollavo.Core.Storage;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Infrastructure.Taxes;
using Sollavo.Taxes;
using Sollavo.Core;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Taxes.Structure;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using System.Reactive.Linq;
using System.IO;
using FormCountCategory = Sollavo.IntelliForms.Forms.FormPropertyResolver.FormCountCategory;

namespace Sollavo.IntelliForms.Forms
{
    [Export(typeof(IFormPropertyResolver<TaxFormDescriptor>))]
    [Export(typeof(IFormDescriptorCatalog<TaxFormDescriptor>))]
    public partial class FormPropertyResolver : IFormPropertyResolver<TaxFormDescriptor>, IFormDescriptorCatalog<TaxFormDescriptor>
    {
        /// <summary>
        /// Source of both the installed-masters repository and the full list of available
        /// descriptors; set once in the constructor and never null.
        /// </summary>
        private readonly IFormPropertiesLoader _formPropertiesLoader;
        /// <summary>
        /// Cached installed-masters repository; null until the first
        /// EnsureFormPropertiesMapIsLoaded call and again after ResetProperties, so read it only
        /// after that call.
        /// </summary>
        private IMultiYearFormMasterRepository _repository;
        /// <summary>
        /// True while an update subscription is active, so a reload does not subscribe twice.
        /// </summary>
        private bool _subscribed;
        /// <summary>
        /// Handle for the repository update subscription; disposed in ResetProperties.
        /// </summary>
        private IDisposable _repoUpdateSubscription;

        /// <summary>
        /// Built by MEF composition with the loader; a null loader is rejected at once rather than
        /// failing on first lookup.
        /// </summary>
        [ImportingConstructor]
        public FormPropertyResolver(IFormPropertiesLoader formPropertiesLoader)
        {
            if (formPropertiesLoader == null)
                throw new ArgumentNullException(nameof(formPropertiesLoader), "formPropertiesLoader is null.");

            this._formPropertiesLoader = formPropertiesLoader;
        }

        /// <summary>
        /// Unlike the other Resolve methods this one does not check for a missing descriptor before
        /// reading its metadata.
        /// </summary>
        public string ResolveMasterName(FormMasterId form)
        {
            return GetDescriptor(form).Metadata[FormMasterMetadata.MasterName].AsString;
        }

        /// <summary>
        /// The master name is passed along because state and local agencies take their code from
        /// its first two letters.
        /// </summary>
        public FormAgency ResolveFormAgency(FormMasterId form)
        {
            var masterDescriptor = GetDescriptor(form);
            // An unknown form yields an agency with the default level and an empty code instead of
            // null.
            if (masterDescriptor == null)
                return new FormAgency(default(FormAgencyLevel), string.Empty);

            var masterName = masterDescriptor.Metadata[FormMasterMetadata.MasterName].AsString;
            var formGroup = masterDescriptor.Metadata[FormMasterMetadata.FormGroup].AsString;
            return GetAgency(formGroup, masterName);
        }

        /// <summary>
        /// Returns an empty string when no installed master matches.
        /// </summary>
        public string ResolveDisplayName(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return string.Empty;

            return descriptor.Metadata[FormMasterMetadata.FormName].AsString;
        }

        public string ResolveFormVersion(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return string.Empty;

            return descriptor.Metadata[FormMasterMetadata.FormVer].AsString;
        }

        /// <summary>
        /// Reads the FormName key from the full list of available forms, not only installed ones,
        /// so forms not yet downloaded still resolve.
        /// </summary>
        public string ResolveDisplayNameUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.FormName);
        }

        /// <summary>
        /// Despite its name, this reads the MenuName key from the available forms list.
        /// </summary>
        public string ResolveFormNameUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.MenuName);
        }

        /// <summary>
        /// Passes the descriptor straight to GetAddable, which reads its metadata without checking
        /// for null.
        /// </summary>
        public bool ResolveAddibility(FormMasterId masterId)
        {
            return GetAddable(GetDescriptor(masterId));
        }

        public string ResolveFormMenuName(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return string.Empty;

            return descriptor.Metadata[FormMasterMetadata.MenuName].AsString;
        }

        /// <summary>
        /// Returns null, not an empty string, when no installed master matches.
        /// </summary>
        public string ResolveDescription(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return null;

            return descriptor.Metadata[FormMasterMetadata.FormDescription].AsString;
        }

        public string ResolveDescriptionUsingAllForms(FormMasterId form)
        {
            return ResolveFormNameOrDescriptionUsingAllForms(form, FormMasterMetadata.FormDescription);
        }

        /// <summary>
        /// An unknown form gets 0.0, which sorts it with forms whose TabOrder is 0.
        /// </summary>
        public double ResolveDisplayOrder(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return default(double);

            return descriptor.Metadata[FormMasterMetadata.TabOrder].AsDouble;
        }

        /// <summary>
        /// An unknown form gets 0.0; a found form has its PrintSequence read as a double.
        /// </summary>
        public double ResolvePrintSequence(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return default(double);

            return GetDescriptor(masterId).Metadata[FormMasterMetadata.PrintSequence].AsDouble;
        }

        public TaxFormDescriptor ResolveReplacementForm(FormMasterId masterId)
        {
            var replacementFormName = string.Empty;

            if (string.IsNullOrEmpty(replacementFormName))
                return null;

            var replacementFormDescriptor = GetDescriptor(masterId.Year, replacementFormName);

            return replacementFormDescriptor == null
                ? null
                : MasterToTaxFormDescriptor(replacementFormDescriptor, null);
        }

        /// <summary>
        /// Returns the enum default when no master matches; otherwise the master name and form type
        /// decide.
        /// </summary>
        public FormEntityType ResolveFormEntityType(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return default(FormEntityType);

            return GetFormEntityType(descriptor);
        }

        public FormRecordType ResolveFormRecordType(FormMasterId masterId)
        {
            var descriptor = GetDescriptor(masterId);

            if (descriptor == null)
                return default(FormRecordType);

            return GetFormRecordType(descriptor);
        }

        /// <summary>
        /// Maps the detailed availability onto the catalog's smaller set, so Online shows up as
        /// AvailableNow.
        /// </summary>
        public Sollavo.Runtime.Structure.Forms.Common.FormAvailability ResolveAvailability(IStoredItemDescriptor descriptor, int? installedVersion)
        {
            return ToDescriptorAvailability(GetAvailability(descriptor, installedVersion));
        }

        /// <summary>
        /// Takes the installed version number and compares it with the LatestRev metadata to decide
        /// whether the form is installed, outdated, online or downloadable.
        /// </summary>
        public static FormAvailability GetAvailability(IStoredItemDescriptor descriptor, int? installedVersion)
        {
            // An absent LatestRev counts as -1, so any nonzero installed version counts as
            // Installed, and a form not installed and not online is Unavailable.
            var latestRev = descriptor.Metadata.HasValue(FormMasterMetadata.LatestRev)
                ? descriptor.Metadata.GetValue(FormMasterMetadata.LatestRev).AsInt32
                : -1;

            // Zero is handled like null, meaning not installed. For example, installed 3 with
            // latest 5 gives HasUpdate, and installed 5 with latest 5 gives Installed.
            if (installedVersion.HasValue && installedVersion != 0)
            {
                return installedVersion >= latestRev
                    ? FormAvailability.Installed
                    : FormAvailability.HasUpdate;
            }
            else
            {
                // Online record types are checked before LatestRev, so an online form with no
                // revision is still Online. For example, not installed with LatestRev 2 gives
                // AvailableNow, and with LatestRev 0 gives Unavailable.
                var recordType = GetFormRecordType(descriptor);
                if (recordType.IsOnline())
                    return FormAvailability.Online;

                return latestRev < 1
                    ? FormAvailability.Unavailable
                   : FormAvailability.AvailableNow;
            }
        }

        /// <summary>
        /// The descriptor's availability for a catalog availability: an update stays an update, a
        /// form to download or an online form is available now, and anything else not installed
        /// is unavailable.
        /// </summary>
        private static Sollavo.Runtime.Structure.Forms.Common.FormAvailability ToDescriptorAvailability(FormAvailability availability)
        {
            switch (availability)
            {
                case FormAvailability.Installed:
                    return Sollavo.Runtime.Structure.Forms.Common.FormAvailability.Installed;
                case FormAvailability.HasUpdate:
                    return Sollavo.Runtime.Structure.Forms.Common.FormAvailability.HasUpdate;
                case FormAvailability.AvailableNow:
                case FormAvailability.Online:
                    return Sollavo.Runtime.Structure.Forms.Common.FormAvailability.AvailableNow;
                default:
                    return Sollavo.Runtime.Structure.Forms.Common.FormAvailability.Unavailable;
            }
        }

        /// <summary>
        /// A form is addable only when it has a FormGroup and that group is not "h"; an absent
        /// group makes it not addable, while an empty group string still counts as addable.
        /// </summary>
        public static bool GetAddable(IHasMetadata descriptor)
        {
            return descriptor.Metadata.HasValue(FormMasterMetadata.FormGroup) &&
                    descriptor.Metadata.GetValue(FormMasterMetadata.FormGroup).AsString != "h";
        }

        /// <summary>
        /// Returns the stored FormIsClientDocument number, or -1 when the key is absent.
        /// </summary>
        public static int GetFormIsClientDoc(IHasMetadata descriptor)
        {
            return descriptor.Metadata.HasValue(FormMasterMetadata.FormIsClientDocument)
                ? descriptor.Metadata.GetValue(FormMasterMetadata.FormIsClientDocument).AsInt32
                : -1;
        }

        /// <summary>
        /// A missing master name becomes an empty string, so the special-name check below does not
        /// match and the form type alone decides.
        /// </summary>
        public static FormEntityType GetFormEntityType(IHasMetadata descriptor)
        {
            var masterName = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.MasterName, string.Empty).AsString;
            return GetFormEntityType(descriptor, masterName);
        }

        private static FormEntityType GetFormEntityType(IHasMetadata descriptor, string masterName)
        {
            var formTypeString = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.FormType, string.Empty).AsString;
            return GetFormEntityType(formTypeString, masterName);
        }

        /// <summary>
        /// A missing RecordType is passed on as an empty string for FormRecordTypeExtensions to
        /// interpret.
        /// </summary>
        public static FormRecordType GetFormRecordType(IHasMetadata descriptor)
        {
            var recordType = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.RecordType, string.Empty).AsString;
            return FormRecordTypeExtensions.GetRecordType(recordType);
        }

        /// <summary>
        /// Enum.TryParse accepts either a member name or a numeric string, so "Individual" or a
        /// number both parse directly. Any other text, including an empty string, falls back to
        /// FormEntityTypeHelper.
        /// </summary>
        public static FormEntityType GetFormEntityType(string formType, string masterName)
        {
            // Master name _INFOWKS is special case which masks as individual. Manually return that type.
            if (masterName == "_INFOWKS")
                return FormEntityType.Individual;

            FormEntityType formEntityType;

            if (!Enum.TryParse(formType, out formEntityType))
            {
                formEntityType = FormEntityTypeHelper.GetEntityTypeFromFormType(formType);
            }

            return formEntityType;
        }

        /// <summary>
        /// Maps the form group to an agency level: "f" is Federal, "s" is State and "l" is Local.
        /// For example, group "s" with master name "caabc" gives State with code "CA". For state
        /// and local groups, formName must have at least two characters, because Substring(0, 2)
        /// throws otherwise.
        /// </summary>
        public static FormAgency GetAgency(string formGroup, string formName)
        {
            if (formGroup == "f")
            {
                return new FormAgency(FormAgencyLevel.Federal);
            }
            else if (formGroup == "s")
            {
                return new FormAgency(FormAgencyLevel.State, formName.Substring(0, 2).ToUpper());
            }
            else if (formGroup == "l")
            {
                return new FormAgency(FormAgencyLevel.Local, formName.Substring(0, 2).ToUpper());
            }

            // Any other group, including null, gives the default level through the single-argument
            // constructor.
            return new FormAgency(default(FormAgencyLevel));
        }

        /// <summary>
        /// The three print-copy getters return the stored number, or -1 when the key is absent.
        /// </summary>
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

        /// <summary>
        /// Splits the comma-separated FormSheetCounts value and fills one entry per category, so
        /// callers can index all four categories without checking for missing keys.
        /// </summary>
        public static Dictionary<FormCountCategory, int> GetFormSheetCounts(IHasMetadata descriptor)
        {
            var container = new Dictionary<FormCountCategory, int>();
            var sheetCountString = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.FormSheetCounts, Variant.EmptyString).AsString;
            var split = sheetCountString.Split(',');

            AddSheetCount(FormCountCategory.FormPages, split, container);
            AddSheetCount(FormCountCategory.FormWorksheets, split, container);
            AddSheetCount(FormCountCategory.FormStatements, split, container);
            AddSheetCount(FormCountCategory.FormDetails, split, container);

            return container;
        }

        /// <summary>
        /// The category's enum value is its position in the split list. A position past the end
        /// gives -1, while a present but empty or non-numeric entry gives 0, because int.TryParse
        /// sets its out value to 0 on failure. For example, with "3,,2", position 1 gives 0 and
        /// position 3 gives -1.
        /// </summary>
        private static void AddSheetCount(FormCountCategory category, string[] split, Dictionary<FormCountCategory, int> container)
        {
            var count = -1;
            var categoryIndex = (int)category;

            if (split.Length >= (categoryIndex + 1))
            {
                // The parse result is ignored on purpose, since a failed parse already leaves
                // count at 0.
                int.TryParse(split[categoryIndex], out count);
            }

            container[category] = count;
        }

        /// <summary>
        /// Returns the stored PrintDuplex number, or -1 when absent.
        /// </summary>
        private static int GetPrintDuplexCopy(IHasMetadata descriptor)
        {
            return descriptor.Metadata.HasValue(FormMasterMetadata.PrintDuplex)
                ? descriptor.Metadata.GetValue(FormMasterMetadata.PrintDuplex).AsInt32
                : -1;
        }

        // IFormDescriptorCatalog Implementation
        public IEnumerable<TaxFormDescriptor> GetAvailableDescriptors(IFormset formset, bool includeHiddenForms)
        {
            // Loads the repository first, because the installed-version lookup below reads
            // _repository.
            EnsureFormPropertiesMapIsLoaded();

            IEnumerable<IStoredItemDescriptor> resultDescriptors;
            // With includeHiddenForms false, only descriptors that pass GetAddable are listed.
            if (includeHiddenForms)
                resultDescriptors = _formPropertiesLoader.AvailableDescriptors().AsEnumerable();
            else
                resultDescriptors = _formPropertiesLoader.AvailableDescriptors().AsEnumerable().Where(d => GetAddable(d));

            var installedDescriptors = _repository.Descriptors.AsEnumerable().Memoize();

            // Groups installed masters by "Name;Year" and keeps the one with the highest version.
            // For example, versions 3 and 5 of the same name and year leave version 5. Single()
            // throws if more than one distinct descriptor shares that top version.
            var sortedNames = installedDescriptors.GroupBy(d => d.Id.Name + ";" + d.Id.Year).Select(g => { var topVersion = g.Max(m => m.Id.Version); return g.Where(d => d.Id.Version == topVersion).Distinct().Single(); }).OrderBy(x => x.Id.Name);

            // Maps each "Name;Year" key to its top installed version, with a null version stored
            // as 0, which GetAvailability treats as not installed.
            var sortedNamesDictionary = sortedNames.ToDictionary(installedDescriptor => installedDescriptor.Id.Name + ";" + installedDescriptor.Id.Year, installedDescriptor => installedDescriptor.Id.Version ?? 0);

            // A null formset gives a null list, which makes every listed form's CanDuplicate
            // depend only on its signature flag. Master names lose their file extension, so
            // "ABC.ext" matches "ABC".
            var nonDuplicatableForms =
                formset?.Forms.Where(f => !f.CanDuplicate(false)).Select(f => Path.GetFileNameWithoutExtension(f.MasterName)).ToList();

            // Each available descriptor is keyed as its id string plus ";" plus its Year metadata,
            // which must match the installed key format above to find an installed version. The
            // final projection is deferred, so descriptors are built each time the result is
            // enumerated.
            return resultDescriptors
                .Select(ad => new { ad, lookup = ad.Id.AsString + ";" + ad.Metadata.GetValue(FormMasterMetadata.Year).AsString })
                .Select(d => new { d, anyVersionInstalled = sortedNamesDictionary.ContainsKey(d.lookup) })
                .Select(d => new { d, latestVersion = d.anyVersionInstalled ? sortedNamesDictionary[d.d.lookup] : 0 })
                .Select(d => MasterToTaxFormDescriptor(d.d.d.ad, d.d.anyVersionInstalled, nonDuplicatableForms, d.latestVersion));
        }

        /// <summary>
        /// Unlike GetAvailableDescriptors, this reads formset.Forms directly, so formset must not
        /// be null here.
        /// </summary>
        public IEnumerable<TaxFormDescriptor> GetAddableDescriptors(IFormset formset)
        {
            EnsureFormPropertiesMapIsLoaded();

            var nonDuplicatableForms = formset.Forms.Where(f => !f.CanDuplicate(false)).Select(f => Path.GetFileNameWithoutExtension(f.MasterName)).ToList();

            return GetAddableFormMasterDescriptors(formset, nonDuplicatableForms).Select(x => MasterToTaxFormDescriptor(x, nonDuplicatableForms));
        }

        /// <summary>
        /// An id is looked up exactly only when both version and period are set; otherwise the
        /// newest match by year and name is left to the repository.
        /// </summary>
        private IFormMasterDescriptor GetDescriptor(FormMasterId id)
        {
            if (id.Version.HasValue && id.Period.HasValue)
            {
                EnsureFormPropertiesMapIsLoaded();
                return _repository.GetDescriptorById(id);
            }

            return GetDescriptor(id.Year, id.Name);
        }

        private IFormMasterDescriptor GetDescriptor(int year, string name)
        {
            EnsureFormPropertiesMapIsLoaded();
            return _repository.GetDescriptorByName(year, name);
        }

        /// <summary>
        /// Only the id string is compared with form.Name, so the first available descriptor with
        /// that name is used whatever its year. Returns null when none matches.
        /// </summary>
        private string ResolveFormNameOrDescriptionUsingAllForms(FormMasterId form, MetadataKey key)
        {
            EnsureFormPropertiesMapIsLoaded();
            var propertiesArguments = _formPropertiesLoader.AvailableDescriptors().AsEnumerable();
            var descriptor = propertiesArguments.FirstOrDefault(d => d.Id.AsString == form.Name);

            if (descriptor == null)
                return null;

            return descriptor.Metadata[key].AsString;
        }

        /// <summary>
        /// Builds a catalog entry from an installed master, so Availability is always Installed
        /// here and the id comes from the descriptor unchanged.
        /// </summary>
        private TaxFormDescriptor MasterToTaxFormDescriptor(IDescriptor<FormMasterId> descriptor, ICollection<string> nonDuplicatableForms)
        {
            EnsureFormPropertiesMapIsLoaded();
            var metadata = descriptor.Metadata;
            var masterName = metadata[FormMasterMetadata.MasterName].AsString;
            // A master name starting with "_" marks a signature form, which is always
            // duplicatable.
            var signature = masterName.StartsWith("_");
            // True only when a list was given and this master is not in it; a null list yields
            // false.
            var nonDuplicate = nonDuplicatableForms != null && (!nonDuplicatableForms.Contains(masterName));
            var sheetCounts = GetFormSheetCounts(descriptor);

            // FormChildOfs drops empty entries, so "A,,B" gives two parents and an empty value
            // gives none.
            return new TaxFormDescriptor()
            {
                MasterId = descriptor.Id,
                Description = metadata[FormMasterMetadata.FormDescription].AsString,
                Mastername = masterName,
                TableName = metadata[FormMasterMetadata.TableName].AsString,
                Name = metadata[FormMasterMetadata.MenuName].AsString,
                Availability = Sollavo.Runtime.Structure.Forms.Common.FormAvailability.Installed,
                Agency = GetAgency(metadata[FormMasterMetadata.FormGroup].AsString, masterName),
                EntityType = GetFormEntityType(descriptor, masterName),
                FormRecordType = GetFormRecordType(descriptor),
                IsSignature = signature,
                CanDuplicate = signature || nonDuplicate,
                Period = metadata[FormMasterMetadata.Period].AsInt32,
                DisplayOrder = metadata[FormMasterMetadata.TabOrder].AsDouble,
                PrintOrder = metadata[FormMasterMetadata.PrintSequence].AsDouble,
                PrintFilingCopy = GetPrintFilingCopy(descriptor),
                PrintPrepCopy = GetPrintPrepCopy(descriptor),
                PrintCustCopy = GetPrintCustCopy(descriptor),
                FormWorksheetsCount = sheetCounts[FormCountCategory.FormWorksheets],
                FormStatementsCount = sheetCounts[FormCountCategory.FormStatements],
                FormPagesCount = sheetCounts[FormCountCategory.FormPages],
                FormDetailsCount = sheetCounts[FormCountCategory.FormDetails],
                FormIsClientDoc = GetFormIsClientDoc(descriptor),
                IsAddable = GetAddable(descriptor),
                InstructionVersion = metadata[FormMasterMetadata.PdfVer].AsInt32,
                HasInstruction = metadata[FormMasterMetadata.HasInstruction].AsInt32,
                PrintDuplexCopy = GetPrintDuplexCopy(descriptor),
                FormChildOfs = metadata[FormMasterMetadata.ChildOf].AsString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries),
                Approved = GetApproved(descriptor),
            };
        }

        /// <summary>
        /// Builds a catalog entry from an available descriptor, taking availability from
        /// latestInstalledVersion and rebuilding the id from the Year, MasterName and Period
        /// metadata.
        /// </summary>
        private TaxFormDescriptor MasterToTaxFormDescriptor(IStoredItemDescriptor descriptor, bool installed, ICollection<string> nonDuplicatableForms, int latestInstalledVersion)
        {
            EnsureFormPropertiesMapIsLoaded();
            var metadata = descriptor.Metadata;
            var masterName = metadata[FormMasterMetadata.MasterName].AsString;
            var signature = masterName.StartsWith("_");
            // Coerce period to installed form so that search results match item in FormComposition.
            var year = metadata[FormMasterMetadata.Year].AsInt32;
            var period = metadata[FormMasterMetadata.Period].AsInt32;
            // Only installed forms with period 0 borrow the period from the repository copy; if
            // that copy is missing or has no period, 0 is kept.
            if (installed && period == 0)
            {
                var repoForm = _repository.GetDescriptorByName(year, masterName);
                if (repoForm?.Id.Period != null)
                    period = repoForm.Id.Period.Value;
            }

            // The id is rebuilt from metadata rather than taken from the descriptor, so it carries
            // the possibly coerced period.
            var formMasterId = FormMasterId.Create(year, masterName, period);

            var nonDuplicate = nonDuplicatableForms != null && (!nonDuplicatableForms.Contains(masterName));
            var sheetCounts = GetFormSheetCounts(descriptor);

            return new TaxFormDescriptor()
            {
                MasterId = formMasterId,
                Description = metadata[FormMasterMetadata.FormDescription].AsString,
                Mastername = masterName,
                TableName = metadata[FormMasterMetadata.TableName].AsString,
                Name = metadata[FormMasterMetadata.MenuName].AsString,
                Availability = ToDescriptorAvailability(GetAvailability(descriptor, latestInstalledVersion)),
                Agency = GetAgency(metadata[FormMasterMetadata.FormGroup].AsString, masterName),
                EntityType = GetFormEntityType(descriptor, masterName),
                FormRecordType = GetFormRecordType(descriptor),
                IsSignature = signature,
                CanDuplicate = signature || nonDuplicate,
                Period = period,
                DisplayOrder = metadata[FormMasterMetadata.TabOrder].AsDouble,
                PrintOrder = metadata[FormMasterMetadata.PrintSequence].AsDouble,
                PrintFilingCopy = GetPrintFilingCopy(descriptor),
                PrintPrepCopy = GetPrintPrepCopy(descriptor),
                PrintCustCopy = GetPrintCustCopy(descriptor),
                FormWorksheetsCount = sheetCounts[FormCountCategory.FormWorksheets],
                FormStatementsCount = sheetCounts[FormCountCategory.FormStatements],
                FormPagesCount = sheetCounts[FormCountCategory.FormPages],
                FormDetailsCount = sheetCounts[FormCountCategory.FormDetails],
                FormIsClientDoc = GetFormIsClientDoc(descriptor),
                IsAddable = GetAddable(descriptor),
                InstructionVersion = metadata[FormMasterMetadata.PdfVer].AsInt32,
                HasInstruction = metadata[FormMasterMetadata.HasInstruction].AsInt32,
                PrintDuplexCopy = GetPrintDuplexCopy(descriptor),
                FormChildOfs = metadata[FormMasterMetadata.ChildOf].AsString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries),
                Approved = GetApproved(descriptor),
            };
        }

        /// <summary>
        /// Missing or non-integer Approved values both give 0.
        /// </summary>
        public static int GetApproved(IHasMetadata descriptor)
        {
            var result = descriptor.Metadata.GetValueOrDefault(FormMasterMetadata.Approved, 0).TryAsInt32;
            return result.IsSuccess ? result.Value : 0;
        }

        /// <summary>
        /// Must run before any use of _repository. It loads the repository once and subscribes to
        /// its update stream so that an update clears the cache. If RepositoryUpdated is null, no
        /// subscription is made and the loaded repository stays cached for good.
        /// </summary>
        private void EnsureFormPropertiesMapIsLoaded()
        {
            if (_repository == null)
            {
                _repository = _formPropertiesLoader.LoadFormPropertiesMap();
                if (!_subscribed && _repository.RepositoryUpdated != null)
                {
                    _repoUpdateSubscription = _repository.RepositoryUpdated.Subscribe(f => ResetProperties());
                    _subscribed = true;
                }
            }
        }

        /// <summary>
        /// Runs from the update callback. It clears the flag and disposes the subscription before
        /// dropping the repository, so the next EnsureFormPropertiesMapIsLoaded call loads a fresh
        /// repository and subscribes to it again.
        /// </summary>
        private void ResetProperties()
        {
            _subscribed = false;
            _repoUpdateSubscription.Dispose();
            _repository = null;
        }
    }
}
