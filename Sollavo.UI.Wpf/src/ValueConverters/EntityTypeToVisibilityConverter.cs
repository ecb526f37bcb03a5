/*
 * WPF value converter that shows or hides an element by matching a return type code against a
 * comma-separated list of entity names given as the converter parameter. The code is looked up in
 * four case-insensitive sets, one per entity name. The element is visible when any entity the code
 * belongs to appears in the list. Blank values, blank parameters and unknown codes all leave it
 * visible, and ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Sollavo.UI.Wpf.ValueConverters
{
    public class EntityTypeToVisibilityConverter : IValueConverter
    {
        // ReSharper disable once MemberCanBePrivate.Global
        private static readonly HashSet<string> _individualReturnTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "1040",
                "1040A",
                "1040-C",
                "1040EZ",
                "1040NR",
                "1040NR-EZ",
                "8865"
            };
        // ReSharper disable InconsistentNaming

        // ReSharper disable once MemberCanBePrivate.Global
        private static readonly HashSet<string> _corporateReturnTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "1066",
                "1120",
                "1120-C",
                "1120-F",
                "1120-FSC",
                "1120-H",
                "1120-IC-DISC",
                "1120-L",
                "1120-ND",
                "1120-PC",
                "1120-POL",
                "1120-REIT",
                "1120-RIC",
                "1120S",
                "1120-SF",
                "8865"
            };

        // ReSharper disable once MemberCanBePrivate.Global
        private static readonly HashSet<string> _partnershipReturnTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "1065",
                "1065-B",
                "1066",
                "8865"
            };

        // ReSharper disable once MemberCanBePrivate.Global
        private static readonly HashSet<string> _fiduciaryReturnTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "1041",
                "1041-QFT",
                "1066",
                "8865"
            };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var returnType = value as string;
            var parameterAsString = parameter as string;

            // A blank value or parameter returns Visible without any lookup.
            if (string.IsNullOrWhiteSpace(returnType) || string.IsNullOrWhiteSpace(parameterAsString))
                return Visibility.Visible;

            // The code is trimmed, and the sets ignore case, so " 1040a " matches.
            var matches = GetEntitiesThatMatchReturnType(returnType.Trim());

            if (!matches.Any())
                return Visibility.Visible;

            // Parameter entries are compared exactly, because Split does not trim and Intersect is
            // case-sensitive. Code 1065 gives Partnership, so "Individual,Partnership" shows the
            // element and "Individual" collapses it.
            return parameterAsString.Split(',').Intersect(matches).Any()
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A code listed in several sets yields every matching name in this fixed order; 8865 is in
        /// all four sets and yields all four names.
        /// </summary>
        private IEnumerable<string> GetEntitiesThatMatchReturnType(string returnType)
        {
            if (_individualReturnTypes.Contains(returnType))
                yield return "Individual";

            if (_corporateReturnTypes.Contains(returnType))
                yield return "Corporate";

            if (_partnershipReturnTypes.Contains(returnType))
                yield return "Partnership";

            if (_fiduciaryReturnTypes.Contains(returnType))
                yield return "Fiduciary";
        }
    }
}
