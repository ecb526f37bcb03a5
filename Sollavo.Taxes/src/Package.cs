using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Represents a supported package within the SOLLAVO taxes Universe
    /// 
    /// const Individual = 1;
    /// const Ccorp = 2;
    /// const Scorp = 3;
    /// const Partnership = 4;
    /// const Fiduciary = 5;
    /// const ClientOrganizer = 6;
    /// const EmployeeBenefit = 7;
    /// const EstateTax = 8;
    /// const GiftTax = 9;
    /// const ExemptOrganization = 10;
    /// const Miscellaneous = 11;
    /// const PuertoRico = 12;
    /// const PuertoRicoPartnership = 13;
    /// const PuertoRicoCorporate = 14;
    /// </summary>
    [Serializable]
    public class Package
    {
        /// <summary>
        /// These four tables are filled once, from the public static Package fields, by the static
        /// constructor.
        /// </summary>
        private static readonly IDictionary<int, Package> _lookupById;
        private static readonly IDictionary<string, Package> _lookupByName;
        private static readonly IDictionary<string, Package> _lookupByShortName;
        private static readonly IDictionary<string, Package> _lookupByCharName;

        /// <summary>
        /// Instances made with the parameterless constructor keep Id 0 and empty names, so they
        /// match no lookup entry.
        /// </summary>
        private int _id;
        private string _name = string.Empty;
        private string _shortName = string.Empty;
        private string _charName = string.Empty;
        private PackageClassification _classification;

        /// <summary>
        /// None is the value returned when a lookup fails; its Id of -1 keeps it out of the valid
        /// 1..14 range.
        /// </summary>
        public static Package None;
        public static Package Individual;
        public static Package Ccorp;
        public static Package Scorp;
        public static Package Partnership;
        public static Package Fiduciary;
        public static Package ClientOrganizer;
        public static Package EmployeeBenefit;
        public static Package EstateTax;
        public static Package GiftTax;
        public static Package ExemptOrganization;
        public static Package Miscellaneous;
        public static Package PuertoRicoIndividual;
        public static Package PuertoRicoPartnership;
        public static Package PuertoRicoCorporate;

        /// <summary>
        /// Supported Lookup Parameter
        /// </summary>
        public enum NameLookupBy
        {
            Name = 0,
            ShortName,
            CharName
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
        }

        public string ShortName
        {
            get
            {
                return _shortName;
            }
        }

        public string CharName
        {
            get
            {
                return _charName;
            }
        }

        public PackageClassification Classification
        {
            get
            {
                return _classification;
            }
        }

        /// <summary>
        /// Static lookup generator
        /// </summary>
        static Package()
        {
            // Floor -- Errors return us
            None = new Package("None", -1, string.Empty, "\0", PackageClassification.None);

            // Each Id, ShortName and CharName must stay unique across packages. A duplicate key
            // silently overwrites the earlier entry in the lookup.
            Individual = new Package("Individual", 1, "US", "I", PackageClassification.Individual);
            Ccorp = new Package("CCorp", 2, "CC", "C", PackageClassification.Business);
            Scorp = new Package("SCorp", 3, "SS", "S", PackageClassification.Business);
            Partnership = new Package("Partnership", 4, "PP", "P", PackageClassification.Business);
            Fiduciary = new Package("Fiduciary", 5, "FF", "F", PackageClassification.Business);
            // The CharName here is the digit zero, not the letter O.
            ClientOrganizer = new Package("ClientOrganizer", 6, "OO", "0", PackageClassification.Individual);
            EmployeeBenefit = new Package("EmployeeBenefit", 7, "BB", "B", PackageClassification.Business);
            EstateTax = new Package("EstateTax", 8, "EE", "E", PackageClassification.Individual);
            GiftTax = new Package("GiftTax", 9, "GG", "G", PackageClassification.Individual);
            ExemptOrganization = new Package("ExemptOrganization", 10, "XX", "X", PackageClassification.Business);
            Miscellaneous = new Package("Miscellaneous", 11, "MM", "M", PackageClassification.Other);
            // PuertoRicoIndividual's CharName is "U", and PuertoRicoCorporate's is "J".
            PuertoRicoIndividual = new Package("PuertoRicoInd", 12, "PR", "U", PackageClassification.Individual);
            PuertoRicoPartnership = new Package("PuertoRicoPartnership", 13, "DD", "D", PackageClassification.Business);
            PuertoRicoCorporate = new Package("PuertoRicoCorporate", 14, "RR", "J", PackageClassification.Business);

            // The lookups must be built after every static field is assigned. Fields that are
            // still null when the table is built are skipped, so they can never be found.
            _lookupById = StaticFieldLookupGenerator.CreateLookup<int, Package>(package => package.Id);
            // Name, ShortName and CharName lookups ignore case; for example, "scorp", "ss" and "s"
            // all find Scorp.
            _lookupByName = StaticFieldLookupGenerator.CreateLookup<string, Package>(package => package.Name, StringComparer.OrdinalIgnoreCase);
            _lookupByShortName = StaticFieldLookupGenerator.CreateLookup<string, Package>(package => package.ShortName, StringComparer.OrdinalIgnoreCase);
            _lookupByCharName = StaticFieldLookupGenerator.CreateLookup<string, Package>(package => package.CharName, StringComparer.OrdinalIgnoreCase);
        }

        public Package()
        {
            // Parameterless Constructor required by Entities
        }

        private Package(string name, int id, string shortName, string charName, PackageClassification classification)
        {
            _name = name;
            _id = id;
            _shortName = shortName;
            _charName = charName;
            _classification = classification;
        }

        /// <summary>
        /// Returns a Package instance where the given reference-level Package exists using the Id as a lookup key.
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns>A Package instance with the specified Id if found, otherwise Package.NONE.</returns>
        public static Package Parse(int packageId)
        {
            Package package;
            // An unknown Id returns None rather than throwing.
            if (_lookupById.TryGetValue(packageId, out package))
            {
                return package;
            }
            return None;
        }

        /// <summary>
        /// Returns a Package instance where the given reference-level Package exists using the specified lookup key.
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="lookupKey"></param>
        /// <exception cref="System.ArgumentNullException">If packageName is null</exception>
        /// <returns>A Package instance with the specified lookup key if found, otherwise Package.NONE.</returns>
        public static Package Parse(string packageName, NameLookupBy lookupKey)
        {
            // A null name throws, but an empty string is a valid key: it finds None's ShortName.
            if (packageName == null)
            {
                throw new ArgumentNullException("packageName");
            }
            Package package;
            switch (lookupKey)
            {
                case NameLookupBy.Name:
                    {
                        if (_lookupByName.TryGetValue(packageName, out package))
                        {
                            return package;
                        }
                    }
                    break;
                case NameLookupBy.ShortName:
                    {
                        if (_lookupByShortName.TryGetValue(packageName, out package))
                        {
                            return package;
                        }
                    }
                    break;
                case NameLookupBy.CharName:
                    {
                        if (_lookupByCharName.TryGetValue(packageName, out package))
                        {
                            return package;
                        }
                    }
                    break;
                default:
                    {
                        // Any NameLookupBy value outside the three defined members returns None.
                        return None;
                    }
            }
            return None;
        }

        public override bool Equals(object obj)
        {
            var package = obj as Package;
            if (package == null) return false;
            // Equality requires the same Id plus case-insensitive matches on Name and ShortName;
            // CharName and Classification are ignored.
            if (package.Id == Id && string.Compare(package.Name, Name, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(package.ShortName, ShortName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashing on Id alone stays consistent with Equals, since equal packages always share
            // an Id.
            return _id;
        }
    }

    /// <summary>
    /// A generic Static Field Lookup generator
    /// </summary>
    internal class StaticFieldLookupGenerator
    {
        /// <summary>
        /// Creates a lookup dictionary by using all public static fields of the value type with the key generated by the conversion function for each value.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="converter">The key conversion function.</param>
        /// <param name="keyEqualityComparer">The key equality comparer (null for default).</param>
        /// <returns>A dictionary of static field values with keys generated by the converter function and using the default comparer for the key type.</returns>
        public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Converter<TValue, TKey> converter, IEqualityComparer<TKey> keyEqualityComparer)
        {
            IDictionary<TKey, TValue> lookup;
            if (keyEqualityComparer != null)
            {
                lookup = new Dictionary<TKey, TValue>(keyEqualityComparer);
            }
            else
            {
                lookup = new Dictionary<TKey, TValue>();
            }

            var type = typeof(TValue);
            // GetFields returns public fields only, so the private lookup dictionaries are never
            // picked up.
            var fields = type.GetFields();
            if (fields.Length == 0) return lookup;

            foreach (var staticField in fields)
            {
                if (!staticField.IsStatic) continue;
                // Only fields declared exactly as TValue are kept; the IsSubclassOf test compares
                // the type with itself, so it is always false.
                if (staticField.FieldType != type && !type.IsSubclassOf(type)) continue;
                // GetValue(null) reads static fields; fields that are not yet assigned give null
                // and are skipped below.
                var value = (TValue)staticField.GetValue(null);
                if (value == null) continue;
                var key = converter(value);
                // Later fields overwrite earlier ones that share a key, rather than throwing.
                lookup[key] = value;
            }

            return lookup;
        }

        /// <summary>
        /// Creates a lookup dictionary by using all public static fields of the value type with the key generated by the conversion function for each value.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="converter">The key conversion function.</param>
        /// <returns>A dictionary of static field values with keys generated by the converter function and using the default comparer for the key type.</returns>
        public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Converter<TValue, TKey> converter)
        {
            return CreateLookup(converter, null);
        }
    }
}
