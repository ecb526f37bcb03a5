/*
 * Turns a cell's tick-mark state into a WPF image. GetTickMarkLocation maps the tick-mark kind to
 * a pack URI for an image resource in this assembly, and GetTickMarkImage loads that URI into a
 * BitmapImage, returning null whenever there is nothing to show.
 */
using Sollavo.Runtime.Structure.Forms;
using System;
using System.Windows.Media.Imaging;

namespace Sollavo.Runtime.Controls.TickMarks
{
    public static class ICellExtensions
    {
        public static BitmapImage? GetTickMarkImage(this ICell cell)
        {
            // A null cell makes the ?? yield false, so null cells and cells without a tick mark
            // both produce no image.
            if (!(cell?.HasTickMark() ?? false))
                return null;

            var location = GetTickMarkLocation(cell);
            if (location.IsNullOrEmpty())
                return null;

            return new BitmapImage(new Uri(location, UriKind.Absolute));
        }

        internal static string? GetTickMarkLocation(this ICell cell)
        {
            // Stays null for None and for any enum value not listed below, and GetTickMarkImage
            // turns that null into no image.
            var retval = default(string);
            switch (cell.GetTickMark())
            {
                case TickMarkMetadata.TickMark.Verified:
                    retval = "pack://application:,,,/Sollavo.Runtime.Controls;component/TickMarks/verified.png";
                    break;

                case TickMarkMetadata.TickMark.NeedsReview:
                    retval = "pack://application:,,,/Sollavo.Runtime.Controls;component/TickMarks/needsreview.png";
                    break;

                case TickMarkMetadata.TickMark.EntryChanged:
                    retval = "pack://application:,,,/Sollavo.Runtime.Controls;component/TickMarks/entrychanged.png";
                    break;

                case TickMarkMetadata.TickMark.None:
                    break;
            }

            return retval;
        }
    }
}
