/*
 * Converts between the runtime's own Color and TextFormat types and WPF colours, brushes and
 * typefaces. Colour conversion maps each channel directly. GetBrushBlendedAlpha flattens a
 * translucent colour onto a background by linear alpha blending, so the brush it returns is always
 * opaque. Brushes for opaque colours are frozen and kept in a shared static dictionary keyed by
 * colour.
 */
using Presentation = Sollavo.Runtime.Presentation;
using System.Collections.Generic;

namespace System.Windows.Media
{
    public static class ColorExtensions
    {
        public static Presentation.Color ToRuntimePresentationColor(this Color color)
        {
            return new Presentation.Color(color.R, color.G, color.B, color.A);
        }

        public static Color ToWindowsMediaColor(this Presentation.Color color)
        {
            // FromArgb takes alpha first, while the Presentation.Color constructor takes it last.
            return Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
        }

        public static Brush GetBrush(this Presentation.Color color)
        {
            // A new, unfrozen brush is created on every call.
            return new SolidColorBrush(ToWindowsMediaColor(color));
        }

        public static Brush GetBrushBlendedAlpha(this Presentation.Color color, Presentation.Color backgroundColor)
        {
            // A translucent colour depends on the background, so only opaque colours are cached.
            if (color.Alpha != 255)
            {
                SolidColorBrush blended = new SolidColorBrush(BlendAlphaComponent(color, backgroundColor));
                // Freezing makes the brush read-only and usable from any thread.
                blended.Freeze();

                return blended;
            }

            // For an opaque colour, BlendAlphaComponent returns the colour unchanged, so the
            // background has no effect and keying the cache on the colour alone is enough.
            return BrushCache.GetOrAdd(color, c =>
            {
                SolidColorBrush b = new SolidColorBrush(BlendAlphaComponent(c, backgroundColor));
                b.Freeze();

                return b;
            });
        }

        public static readonly Dictionary<Presentation.Color, Brush> BrushCache = new Dictionary<Presentation.Color, Brush>();

        public static Color BlendAlphaComponent(this Presentation.Color color, Presentation.Color destinationColor)
        {
            if (color.Alpha != 255)
            {
                // Example: alpha 128 gives about 0.502, so red 255 blended over red 0 becomes 128.
                double sourceAlpha = color.Alpha / 255d;

                byte red = BlendColorAlphaComponent(color.Red, destinationColor.Red, sourceAlpha);
                byte blue = BlendColorAlphaComponent(color.Blue, destinationColor.Blue, sourceAlpha);
                byte green = BlendColorAlphaComponent(color.Green, destinationColor.Green, sourceAlpha);

                return Color.FromRgb(red, green, blue);
            }

            return color.ToWindowsMediaColor();
        }

        private static byte BlendColorAlphaComponent(byte color1, byte color2, double alpha)
        {
            // The result is a weighted average of two bytes, so it stays within 0 to 255; the cast
            // truncates any fraction.
            return (byte)((color1 * alpha) + (color2 * (1 - alpha)));
        }
    }

    public static class SystemWindowsMediaITextFormatExtensions
    {
        public static Brush GetBrush(this Presentation.TextFormat textFormat)
        {
            return ColorExtensions.GetBrush(textFormat.TextColor);
        }

        public static Typeface GetTypeface(this Presentation.TextFormat textFormat)
        {
            FontStyle italicStyle = FontStyles.Normal;

            // Only normal or italic is produced; oblique is never chosen.
            if (textFormat.Italic == true)
            {
                italicStyle = FontStyles.Italic;
            }

            // Weight and stretch are taken as OpenType numeric values.
            return new Typeface(new FontFamily(textFormat.Family), italicStyle, FontWeight.FromOpenTypeWeight(textFormat.Weight), FontStretch.FromOpenTypeStretch(textFormat.Stretch));
        }
    }
}
