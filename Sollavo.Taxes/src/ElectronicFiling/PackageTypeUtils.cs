/*
 * Translates between the string forms of an efile package and EfilePackageType, and from either
 * string form to a one-character package code. Each method first rejects null or empty input. It
 * then looks the string up in one of two string-keyed maps, and the char methods pass the
 * resulting type on to packageCharLookup. All lookups use the default case-sensitive string
 * comparer, so "scorp" and "SS" resolve but "Scorp" and "ss" do not. A miss produces a fallback
 * value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Responsible for providing mappings between packages represented as strings and EfilePackage.
    /// Also provides mappings between different string representations of packages.
    /// </summary>    
    [ComVisible(false)]
    internal class PackageTypeUtils
    {
        /// <summary>
        /// Keyed by long names. The single-space key is the only successful lookup that yields
        /// EfilePackageType.none, since empty input is rejected before any lookup.
        /// </summary>
        private Dictionary<string, EfilePackageType> packageTypeLookup = new Dictionary<string, EfilePackageType>
                                                                             {
                                                                                 {"individual", EfilePackageType.individual},
                                                                                 {"scorp", EfilePackageType.scorp},
                                                                                 {"ccorp", EfilePackageType.ccorp},
                                                                                 {"partnership", EfilePackageType.partnership},
                                                                                 {"fiduciary", EfilePackageType.fiduciary},
                                                                                 {"EmplBenefitR", EfilePackageType.EmplBenefitR},
                                                                                 {"EstateTax", EfilePackageType.EstateTax},
                                                                                 {"GiftTax", EfilePackageType.GiftTax},
                                                                                 {"ExemptOrgR", EfilePackageType.ExemptOrgR},
                                                                                 {"Misc", EfilePackageType.Misc},
                                                                                 {" ", EfilePackageType.none}
                                                                             };

        /// <summary>
        /// Keyed by two-letter codes. This key set also decides which agency ids IsFederalAgency
        /// accepts.
        /// </summary>
        private Dictionary<string, EfilePackageType> packageByShortStringsLookup = new Dictionary<string, EfilePackageType>
                                                                                        {
                                                                                            {"US", EfilePackageType.individual},
                                                                                            {"SS", EfilePackageType.scorp},
                                                                                            {"CC", EfilePackageType.ccorp},
                                                                                            {"PP", EfilePackageType.partnership},
                                                                                            {"FF", EfilePackageType.fiduciary},
                                                                                            {"BB", EfilePackageType.EmplBenefitR},
                                                                                            {"EE", EfilePackageType.EstateTax},
                                                                                            {"GG", EfilePackageType.GiftTax},
                                                                                            {"XX", EfilePackageType.ExemptOrgR},
                                                                                            {"MM", EfilePackageType.Misc}
                                                                                        };

        /// <summary>
        /// Has no entry for EfilePackageType.none, so in the char methods a type of none yields
        /// '\0' from TryGetValue.
        /// </summary>
        private Dictionary<EfilePackageType, char> packageCharLookup = new Dictionary<EfilePackageType, char>
                                                                           {
                                                                               {EfilePackageType.individual, 'I'},
                                                                               {EfilePackageType.scorp, 'S'},
                                                                               {EfilePackageType.ccorp, 'C'},
                                                                               {EfilePackageType.partnership, 'P'},
                                                                               {EfilePackageType.fiduciary, 'F'},
                                                                               {EfilePackageType.EmplBenefitR, 'B'},
                                                                               {EfilePackageType.EstateTax, 'W'},
                                                                               {EfilePackageType.GiftTax, 'G'},
                                                                               {EfilePackageType.ExemptOrgR, 'X'},
                                                                               {EfilePackageType.Misc, 'M'},
                                                                           };

        /// <summary>
        /// Inverse of packageByShortStringsLookup: maps each type back to its two-letter key.
        /// </summary>
        private Dictionary<EfilePackageType, string> packageShortStringsLookup = new Dictionary<EfilePackageType, string>
                                                                                     {
                                                                                         {EfilePackageType.individual, "US"},
                                                                                         {EfilePackageType.scorp, "SS"},
                                                                                         {EfilePackageType.ccorp, "CC"},
                                                                                         {EfilePackageType.partnership, "PP"},
                                                                                         {EfilePackageType.fiduciary, "FF"},
                                                                                         {EfilePackageType.EmplBenefitR, "BB"},
                                                                                         {EfilePackageType.EstateTax, "EE"},
                                                                                         {EfilePackageType.GiftTax, "GG"},
                                                                                         {EfilePackageType.ExemptOrgR, "XX"},
                                                                                         {EfilePackageType.Misc, "MM"},
                                                                                     };

        #region ----------Operations----------

        /// <summary>
        /// Returns the type for an exact long-name key, for example "partnership" gives
        /// partnership. Any unknown name returns none instead of throwing.
        /// </summary>
        protected internal EfilePackageType PackageTypeFromPackageTypeString(string packageType)
        {
            // Null and empty both throw ArgumentNullException here; a null key would also throw
            // from TryGetValue. Whitespace such as " " passes this check and reaches the map.
            if (string.IsNullOrEmpty(packageType))
            {
                throw new ArgumentNullException("packageType", "Package Type cannot be null" );
            }

            EfilePackageType retType;
            if (packageTypeLookup.TryGetValue(packageType, out retType))
            {
                 return retType;
            }
            return EfilePackageType.none;
        }

        /// <summary>
        /// Returns the char for a package as a string
        /// </summary>
        /// <param name="packageType"></param>
        /// <returns></returns>
        protected internal char PackageCharFromPackageTypeString(string packageType)
        {
            if (string.IsNullOrEmpty(packageType))
            {
                throw new ArgumentNullException("packageType");
            }

            // Starts as a space, so a long name that is not in the map returns ' '.
            char retChar = ' ';
            EfilePackageType type;
            if (packageTypeLookup.TryGetValue(packageType, out type))
            {
                // TryGetValue overwrites retChar even on a miss. So " " (type none, absent from
                // packageCharLookup) returns '\0' rather than ' ', while "fiduciary" returns 'F'.
                packageCharLookup.TryGetValue(type, out retChar);
                return retChar;
            }
            // Reached only for long names that are not keys of packageTypeLookup.
            return retChar;
        }

        /// <summary>
        /// Returns the package's char when given the shortname for the package.
        /// </summary>
        /// <param name="packageShortString"></param>
        /// <returns></returns>
        protected internal char PackageCharFromPackageShortString(string packageShortString)
        {
            if (string.IsNullOrEmpty(packageShortString))
            {
                throw new ArgumentNullException("packageShortString");
            }

            // ' ' is returned only when the short string is not a key: "ZZ" gives ' ', while "EE"
            // goes through EstateTax to 'W'.
            char retChar = ' ';
            EfilePackageType type;
            // Every two-letter key maps to a type that packageCharLookup contains, so a hit here
            // always yields a real code.
            if (packageByShortStringsLookup.TryGetValue(packageShortString, out type))
            {
                packageCharLookup.TryGetValue(type, out retChar);
                return retChar;
            }
            return retChar;
        }

        /// <summary>
        /// returns the EfilePackage enum for the given shortstring.
        /// </summary>
        /// <param name="packageShortString"></param>
        /// <returns></returns>
        protected internal EfilePackageType PackageTypeFromPackageShortString(string packageShortString)
        {
            if (string.IsNullOrEmpty(packageShortString))
            {
                throw new ArgumentNullException("packageShortString");
            }

            EfilePackageType retType;
            // On a miss, TryGetValue leaves retType at the enum's default (zero) value and returns
            // it with no separate not-found signal. Whether that value is none depends on the
            // enum's numbering.
            packageByShortStringsLookup.TryGetValue(packageShortString, out retType);
            return retType;
        }

        /// <summary>
        /// Returns true if the agency for the given agencyId is a federal agency.
        /// </summary>
        /// <param name="agencyId"></param>
        /// <returns></returns>
        protected internal bool IsFederalAgency(string agencyId)
        {
            if (string.IsNullOrEmpty(agencyId))
            {
                throw new ArgumentNullException("agencyId");
            }

            // True exactly when agencyId is one of the ten two-letter package keys, compared
            // case-sensitively: "US" is true and "us" is false.
            return packageByShortStringsLookup.ContainsKey(agencyId);
        }

        #endregion
    }
}
