/*
 * Extension methods read and write a formset's forms in use, stored as name and version pairs
 * under the Forms metadata key, and the class also declares the formset MetadataKey definitions.
 * The readers normalise each stored entry into a pair and drop exact duplicates.
 * UpdateFormVersionsInUse rebuilds the list from the formset's forms, keeping the highest version
 * for each name. It writes the result through SetFormVersionsInUse, which stores each pair as a
 * two-element list, the shape the reader's nested-list branch parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public static class FormsetMetadata
    {
        /// <summary>
        /// Both interface overloads forward to the IMetadata overload, so the parsing rules live in
        /// one place.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, int>> GetFormVersionsInUse(this IFormset formset)
        {
            return formset.Metadata.GetFormVersionsInUse();
        }

        public static IEnumerable<KeyValuePair<string, int>> GetFormVersionsInUse(this IFormsetDescriptor formset)
        {
            return formset.Metadata.GetFormVersionsInUse();
        }

        public static IEnumerable<KeyValuePair<string, int>> GetFormVersionsInUse(this IMetadata metadata)
        {
            // A missing key or a non-list value yields the shared empty array instead of an
            // exception.
            if (!metadata.HasValue(Forms) || !metadata[Forms].IsValueList)
                return emptyFormList;
            // A nested entry ["A", 3] becomes ("A", 3) from its first and last elements, and a
            // plain entry "B" becomes ("B", -1). Distinct compares both key and value, so ("A", 1)
            // and ("A", 2) are both kept. ToList evaluates the result immediately.
            return metadata[Forms].AsValueList.Select(form => form.IsValueList
                ? KeyValuePair.Create(form.AsValueList.First().AsString, form.AsValueList.Last().AsInt32)
                : KeyValuePair.Create(form.AsString, -1)).Distinct().ToList();
        }

        private static IEnumerable<KeyValuePair<string, int>> emptyFormList = new KeyValuePair<string, int>[0];

        /// <summary>
        /// A name can appear more than once when it is stored with several versions, because only
        /// whole pairs are deduplicated.
        /// </summary>
        public static IEnumerable<string> GetFormsInUse(this IFormsetDescriptor formset)
        {
            return formset.GetFormVersionsInUse().Select(kvp => kvp.Key);
        }

        public static IEnumerable<string> GetFormsInUse(this IMetadata metadata)
        {
            return metadata.GetFormVersionsInUse().Select(kvp => kvp.Key);
        }

        public static void SetFormVersionsInUse(this IFormsetData formset, IEnumerable<KeyValuePair<string, int>> formVersions)
        {
            // Each pair becomes a two-element Variant list of name then version, matching what
            // GetFormVersionsInUse reads back.
            var list = from form in formVersions
                       select Variant.Create(new[] { (Variant)form.Key, (Variant)form.Value });
            // Replaces any previous value under Forms; it does not merge with it.
            formset.AsMetadata()[Forms] = Variant.Create(list);
        }

        public static void UpdateFormVersionsInUse(this IFormsetData formset)
        {
            // Forms with ids ("A", 1), ("A", 3) and ("B", null) give ("A", 3) and ("B", -1). A
            // missing version counts as -1, the same value the reader uses for plain-name entries.
            var maxVersions = from form in formset.Forms.Items
                              let id = form.MasterId
                              select new { form, id } into a
                              group a.id by a.id.Name into g
                              select KeyValuePair.Create(g.Key, g.Max(id => id.Version ?? -1));
            formset.SetFormVersionsInUse(maxVersions);
        }

        public static readonly MetadataKey FormsetLocation = new MetadataKey()
        {
            Name = "FormsetLocation",
            PersistValue = false,
            IntrinsicType = typeof(string)
        };

        public static readonly MetadataKey MasterLocation = new MetadataKey()
        {
            Name = "MastersLocation",
            PersistValue = false,
            IntrinsicType = typeof(string)
        };

        public static readonly MetadataKey FormsetHistory = new MetadataKey()
        {
            Name= "FormsetHistory",
            PersistValue = true,
            IntrinsicType = typeof(byte[])
        };

        public static readonly MetadataKey Complete = new MetadataKey()
        {
            Name= "Formset.Complete",
            IntrinsicType = typeof(bool),
            PersistValue = true
        };

        public static readonly MetadataKey CompletedDate = new MetadataKey()
        {
            Name= "Formset.CompletedDate",
            PersistValue = true,
            IntrinsicType = typeof(DateTime?)
        };

        private const string FormsetLocationName = "FormsetLocation";
        private const string MasterLocationName = "MastersLocation";
        private const string FormsetHistoryName = "FormsetHistory";

        /// <summary>
        /// These public constants repeat the Name strings of Complete and CompletedDate for code
        /// that needs the key name as a string.
        /// </summary>
        public const string CompleteName = "Formset.Complete";
        public const string CompletedDateName = "Formset.CompletedDate";

        private const string FormsName = "Formset.Forms";
        /// <summary>
        /// The value is a list whose entries are either [name, version] lists or plain names, and
        /// GetFormVersionsInUse accepts both.
        /// </summary>
        public static readonly MetadataKey Forms = new MetadataKey()
        {
            Name = FormsName,
            PersistValue = true,
            IntrinsicType = typeof(object[])
        };

        private const string FormsForRolloverName = "Formset.FormsForRollover";
        public static readonly MetadataKey FormsForRollover = new MetadataKey()
        {
            Name = FormsForRolloverName,
            PersistValue = true,
            IntrinsicType = typeof(string[])
        };

	    public const string UnsavedAmendedReturnName = "Formset.UnsavedAmendedReturn";
	    public static readonly MetadataKey UnsavedAmendedReturn = new MetadataKey()
	    {
		    Name = UnsavedAmendedReturnName, 
			PersistValue = false,
		    IntrinsicType = typeof (bool),
	    };

	    public const string IgnoreSelectedGenEventsName = "Formset.IgnoreSelectedGeneEvents";
        public static readonly MetadataKey IgnoreSelectedGenEvents = new MetadataKey()
        {
            Name = IgnoreSelectedGenEventsName,
            PersistValue = false,
            IntrinsicType = typeof(bool),
        };

        public const string IgnoreLoadWbName = "Formset.IgnoreLoadWb";
        public static readonly MetadataKey IgnoreLoadWb = new MetadataKey()
        {
            Name = IgnoreLoadWbName,
            PersistValue = false,
            IntrinsicType = typeof(bool),
        };

        public const string IgnoreAddAssociatedFormsName = "Formset.IgnoreAddAssociatedForms";

        public static readonly MetadataKey IgnoreAddAssociatedForms = new MetadataKey()
        {
            Name = IgnoreAddAssociatedFormsName,
            PersistValue = false,
            IntrinsicType = typeof(bool),
        };

        /// <summary>
        /// Typed as a name-to-number dictionary, unlike Forms, which stores a list of pairs.
        /// </summary>
        public const string ExtensionFormsName = "Formset.ExtensionForms";
        public static readonly MetadataKey ExtensionForms = new MetadataKey()
        {
            Name = ExtensionFormsName,
            IntrinsicType = typeof(Dictionary<string, int>),
            PersistValue = true
        };

        public static readonly MetadataKey LoadedFromLastYearReturn = new MetadataKey()
        {
            Name = "Formset.LoadedFromLastYearReturn",
            PersistValue = false,
            IntrinsicType = typeof(bool)
        };
        public static readonly MetadataKey RolloverPriorReturn = new MetadataKey()
        {
            Name = "Formset.RolloverPriorReturn",
            PersistValue = false,
            IntrinsicType = typeof (bool),
        };
		
        public static readonly MetadataKey KeepModifiedOnOpen = new MetadataKey()
        {
            Name = "Formset.KeepModifiedOnOpen",
            PersistValue = false,
            IntrinsicType = typeof(bool),
        };

        public static readonly MetadataKey LoadWbHiddenForms = new MetadataKey()
        {
            Name = "Formset.LoadWbHiddenForms",
            PersistValue = false,
            IntrinsicType = typeof(IEnumerable<string>),
        };
    }
}
