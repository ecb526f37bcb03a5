/*
 * Passes through the watermarks of its providers but handles approval watermarks specially. A
 * watermark is an approval watermark if its text is one of five fixed strings. Those are dropped
 * when the form is approved. Otherwise they are replaced by the custom text, with a point size
 * recomputed for that text's length and the watermark's orientation. All other watermarks are
 * yielded unchanged.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;

    using Sollavo.Core.Layout;
    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Presentation.Layout;

    internal class FilteredWatermarkProvider : BaseCompositWatermarkProvider, IWatermarkProvider
    {
        public FilteredWatermarkProvider(bool approved, string customWatermark)
        {
            _approved = approved;
            _customWatermark = customWatermark;
        }


        public override IEnumerable<LayedOutTextWatermark> Watermarks
        {
            get
            {
                var watermarks = ProviderList.SelectMany(p => p.Watermarks);

                foreach (var mark in watermarks)
                {
                    if (IsApprovalWatermark(mark.Text))
                    {
                        if (!_approved)
                        {
                            // When _approved is true, approval watermarks produce nothing at all.
                            yield return AdjustedWatermark(mark, _customWatermark);
                        }
                    }
                    else
                    {
                        yield return mark;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the watermark unchanged if it is shown neither on display nor on print, or if it
        /// already has the custom text. Otherwise it copies every property, swapping in the new
        /// text and format.
        /// </summary>
        private static LayedOutTextWatermark AdjustedWatermark(LayedOutTextWatermark watermark, string customWatermark)
        {
            if (!watermark.ShowOnDisplay && !watermark.ShowOnPrint)
            {
                return watermark;
            }
            if (watermark.Text.Equals(customWatermark))
            {
                return watermark;
            }

            return new LayedOutTextWatermark
                       {
                           Text = customWatermark,
                           ShowOnDisplay = watermark.ShowOnDisplay,
                           ShowOnPrint = watermark.ShowOnPrint,
                           SheetName = watermark.SheetName,
                           Orientation = watermark.Orientation,
                           AutoGrow = watermark.AutoGrow,
                           BoundItem = watermark.BoundItem,
                           DisplayRange = watermark.DisplayRange,
                           Format = AdjustedFormat(watermark.Format, customWatermark.Length, watermark.Orientation),
                           Opacity = watermark.Opacity
                       };
        }

        /// <summary>
        /// Orientation below 40 uses the horizontal sizes: up to 5 characters gives 72, up to 22
        /// gives 36, and longer gives 24. Steeper orientations pick a scale by the old size. Old
        /// sizes 36, 54 and 108 give 108, 54 or 36 by the same length limits. Any other old size
        /// gives 144, 72 or 48. For example, orientation 45, old size 48 and a 10-character text
        /// fall to the default branch and return 72.
        /// </summary>
        private static int AdjustedPointSize(double orientation, int newLength, int oldPointSize)
        {
            // Horizontal = 0.0
            // Counterclockwise = 45.0
            // Vertical = 90.0

            if (orientation < 40)
            {
                if (newLength <= 22)
                {
                    if (newLength <= 5)
                    {
                        return 72;
                    }
                    else
                    {
                        return 36;
                    }
                }
                return 24;
            }

            else
            {
                switch (oldPointSize)
                {
                    case 36:
                    case 54:
                    case 108:
                        {
                            if (newLength <= 22)
                            {
                                if (newLength <= 5)
                                {
                                    return 108;
                                }
                                else
                                {
                                    return 54;
                                }
                            }
                            return 36;
                        }

                    default:
                        {
                            //72, 48
                            if (newLength <= 22)
                            {
                                if (newLength <= 5)
                                {
                                    return 144;
                                }
                                else
                                {
                                    return 72;
                                }
                            }
                            return 48;
                        }
                }
            }
        }

        /// <summary>
        /// Only the size changes. Weight, family, style flags, stretch and colour are carried over.
        /// </summary>
        private static TextFormat AdjustedFormat(TextFormat format, int newWatermarkLength, double orientation)
        {
            var pointSize = AdjustedPointSize(orientation, newWatermarkLength, format.Size.Points);
            var dimension = Dimension.FromPoints(pointSize);
            return new TextFormat(format.Weight, dimension, format.Family, format.Italic, format.Underline,
                                  format.Strikethrough, format.Stretch, format.TextColor);
        }

        /// <summary>
        /// The match is exact and case-sensitive.
        /// </summary>
        private bool IsApprovalWatermark(string watermark)
        {
            if ((watermark == "Not Approved for Paper Filing") ||
                (watermark == "Electronic Filing Only") ||
                (watermark == "Online Filing Only") ||
                (watermark == "Non Reproducible") ||
                (watermark == "Draft"))
            {
                return true;
            }

            return false;
        }

        private bool _approved;
        private string _customWatermark;
    }
}
