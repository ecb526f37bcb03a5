/*
 * Builds on TextFormat by merging and extracting deltas, deriving copies with one value changed,
 * and turning a format into WPF FormattedText. CreateFormattedText can keep its results in a
 * static dictionary keyed by a string built from the format's hash, the text, the size, the brush
 * hash and the formatting mode. ResolveFontIssuesAndGetCorrectedSize maps a few point sizes of the
 * ATXN families and Arial to fixed sizes. For ATXN it also rewrites Family in place to the bold or
 * italic face.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
    public static class TextFormatExtensions
    {
        /// <summary>
        /// Shared by all callers and filled only when cache is true. A cached FormattedText is
        /// returned to every later caller with the same key, so callers must not change it.
        /// </summary>
        private static readonly Dictionary<string, FormattedText> TextFormatToFormattedTextCache =
            new Dictionary<string, FormattedText>();

        /// <summary>
        /// ATXN is the plain family name; the styled variants use the file#face form that WPF's
        /// FontFamily accepts.
        /// </summary>
        private static readonly string ATXN = "BRASAREN_N";
        private static readonly string ATXNBoldItalic = "BRASAREN_Nbi.ttf#BRASAREN_N Bold Italic";
        private static readonly string ATXNBold = "BRASAREN_Nb.ttf#BRASAREN_N Bold";
        private static readonly string ATXNItalic = "BRASAREN_Ni.ttf#BRASAREN_N Italic";
        private static readonly string[] ATXNFonts = {ATXN, ATXNBold, ATXNItalic, ATXNBoldItalic};

        /// <summary>
        /// Each value is taken from delta when it has one and from format otherwise, so an empty
        /// delta yields a copy equal to format.
        /// </summary>
        public static TextFormat Apply(this TextFormat format, TextFormatDelta delta)
        {
            return new TextFormat(delta.Weight.HasValue
                ? delta.Weight.Value
                : format.Weight, delta.Size.HasValue
                    ? delta.Size.Value
                    : format.Size, delta.Family.HasValue
                        ? delta.Family.Value
                        : format.Family, delta.Italic.HasValue
                            ? delta.Italic.Value
                            : format.Italic, delta.Underline.HasValue
                                ? delta.Underline.Value
                                : format.Underline, delta.Strikethrough.HasValue
                                    ? delta.Strikethrough.Value
                                    : format.Strikethrough,
                delta.Stretch.HasValue
                    ? delta.Stretch.Value
                    : format.Stretch, delta.TextColor.HasValue
                        ? delta.TextColor.Value
                        : format.TextColor);
        }

        /// <summary>
        /// Every value is set, so Apply with this delta on any format reproduces format's values,
        /// and ToTextFormat on it rebuilds an equal format.
        /// </summary>
        public static TextFormatDelta ToDelta(this TextFormat format)
        {
            return new TextFormatDelta
            {
                Weight = Optional.Create(format.Weight),
                Size = Optional.Create(format.Size),
                Family = Optional.Create(format.Family),
                Italic = Optional.Create(format.Italic),
                Underline = Optional.Create(format.Underline),
                Strikethrough = Optional.Create(format.Strikethrough),
                Stretch = Optional.Create(format.Stretch),
                TextColor = Optional.Create(format.TextColor)
            };
        }

        public static string GetHashCode(TextFormat format, string text, double emSize, Brush brush,
            TextFormattingMode formattingMode)
        {
            // The brush contributes its instance hash, because DependencyObject seals GetHashCode,
            // so two distinct brushes of the same color usually give different keys.
            return
                $"{format.GetHashCode()}.{text}.{emSize}.{brush.GetHashCode()}.{formattingMode}";
        }

        public static FormattedText CreateFormattedText(this TextFormat format, string text, double emSize,
            Brush brush, TextFormattingMode formattingMode = TextFormattingMode.Ideal, bool cache = false)
        {
            // The key is built only when caching is on.
            var cachedHashCode = cache ? GetHashCode(format, text, emSize, brush, formattingMode) : string.Empty;
            if (cache && TextFormatToFormattedTextCache.ContainsKey(cachedHashCode))
            {
                return TextFormatToFormattedTextCache[cachedHashCode];
            }
            else
            {
                var fontStyle = format.Italic ? FontStyles.Italic : FontStyles.Normal;
                var fontFamily = new FontFamily(format.Family);
                var fontWeight = FontWeight.FromOpenTypeWeight(format.Weight);
                var fontStretch = FontStretch.FromOpenTypeStretch(format.Stretch);
                var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
                // Uses the current UI culture, left-to-right flow and no number substitution.
                var formattedText = new FormattedText(
                    text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    emSize,
                    brush,
                    null,
                    formattingMode);
                // Strikethrough and underline are added independently, so a format with both gets
                // both lines.
                var textDecorations = new TextDecorationCollection();
                if (format.Strikethrough)
                {
                    textDecorations.Add(TextDecorations.Strikethrough);
                }

                if (format.Underline)
                {
                    textDecorations.Add(TextDecorations.Underline);
                }

                formattedText.SetTextDecorations(textDecorations);
                if (cache)
                {
                    TextFormatToFormattedTextCache[cachedHashCode] = formattedText;
                }

                return formattedText;
            }
        }

        public static double ResolveFontIssuesAndGetCorrectedSize(this TextFormat format)
        {
            var wpfGlyphRunFormattedFontSize = format.Size.WpfUnits;
            // WPF units are 1/96 inch and points are 1/72 inch, so multiplying by three quarters
            // converts between them: a size of 12 WPF units gives pointSize 9.
            var pointSize = wpfGlyphRunFormattedFontSize * 3 / 4;
            // Rewrites the caller's format: a bold italic ATXN format leaves with Family set to
            // the bold italic face, which changes its hash and equality, and a second call finds
            // the new family already set.
            if (format.Family == ATXN)
            {
                if (format.Italic && format.IsBold())
                    format.Family = ATXNBoldItalic;
                else if (format.IsBold())
                    format.Family = ATXNBold;
                else if (format.Italic)
                    format.Family = ATXNItalic;
            }

            // Also reached by a family rewritten just above. Matches use exact double equality, so
            // only sizes that convert to exactly 7, 8, 9 or 10 points are adjusted; 9.5 points,
            // for instance, falls through.
            if (ATXNFonts.Contains(format.Family))
            {
                if (pointSize == 7.0)
                {
                    return 9.2;
                }

                if (pointSize == 8.0) { return 10.6833; }
                if (pointSize == 9.0) { return 11.9; }
                if (pointSize == 10.0)
                {
                    // At 10 points every styled face shares one value and only the regular face
                    // differs.
                    if (format.Italic || format.IsBold())
                    {
                        return 13.21;
                    }
                    else
                    {
                        return 13.2333;
                    }
                }
            }

            // Cannot match an ATXN family, so at most one of the two tables applies.
            if (format.Family == "Arial")
            {
                // Bold and italic are tested together first, so a bold italic format never takes
                // the bold-only or italic-only value.
                if (pointSize == 6.0)
                {
                    if (format.Italic && format.IsBold())
                    {
                        return 8.025;
                    }
                    if (format.IsBold())
                    {
                        return 7.93;
                    }
                    if (format.Italic)
                    {
                        return 8.025;
                    }
                

                    return 7.93;
                }

                if (pointSize == 7.0)
                {
                        if (format.Italic && format.IsBold())
                        {
                            return 9.3;
                        }
                        if (format.IsBold())
                        {
                            return 9.015;
                        }
                        if (format.Italic)
                        {
                            return 9.145;
                        }
                    
                    
                    return 9.015;
                }

                if (pointSize == 8.0)
                {
                    if (format.Italic && format.IsBold())
                    {
                        return 10.64;
                    }
                    if (format.IsBold())
                    {
                        return 10.84;
                    }
                    if (format.Italic)
                    {
                        return 10.83;
                    }
                    
                    return 10.645;
                }

                if (pointSize == 9.0)
                {
                    if (format.Italic && format.IsBold())
                    {
                        return 11.91;
                    }
                    if (format.IsBold())
                    {
                        return 11.61;
                    }
                    if (format.Italic)
                    {
                        return 11.69;
                    }
                    
                    return 11.7;
                }
                if (pointSize == 10.0)
                {
                    return 13.333;
                }
            }

            // Sizes and families not listed return the unadjusted WPF-unit size.
            return wpfGlyphRunFormattedFontSize;
        }

        public static TextFormat ToTextFormat(this TextFormatDelta delta)
        {
            // Values absent from delta come from DefaultFormat; for example, a delta with only
            // Size set yields normal-weight black Arial at that size.
            return TextFormat.DefaultFormat.Apply(delta);
        }

        public static bool IsBold(this TextFormat format)
        {
            // OpenType weights above 500 count as bold, so SemiBold at 600 does and Medium at 500
            // does not.
            return format.Weight > 500;
        }

        public static TextFormat WithColor(this TextFormat format, Color color)
        {
            // Returns a new instance and leaves the original format unchanged.
            return new TextFormat(format.Weight, format.Size, format.Family, format.Italic,
                format.Underline, format.Strikethrough, format.Stretch, color);
        }

        public static TextFormat WithItalic(this TextFormat format, bool isItalic)
        {
            return new TextFormat(format.Weight, format.Size, format.Family, isItalic, format.Underline,
                format.Strikethrough, format.Stretch, format.TextColor);
        }
    }
}
