using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// A custom Canvas invented to add some functionality that was originally used for XPS printing when using a FixedDocument
    /// </summary>
    public class AutoSizedCanvas : Canvas
    {
        /// <summary>
        /// A plain Canvas gives no desired size of its own. This one reports the extent out to its
        /// rightmost and bottommost child, so a parent can size to the content.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // The base measure has to run first so that each child's DesiredSize is filled in
            // before Max reads it.
            base.MeasureOverride(constraint);
            // An empty canvas reports a size of zero.
            double w = InternalChildren.OfType<UIElement>().Select(i => i.DesiredSize.Width + (double)i.GetValue(LeftProperty)).DefaultIfEmpty(0).Max();
            // Use Max() to find the bottommost/rightmost element of the Canvas
            double h = InternalChildren.OfType<UIElement>().Select(i => i.DesiredSize.Height + (double)i.GetValue(TopProperty)).DefaultIfEmpty(0).Max();

            return new Size(w, h);
        }
    }
}
