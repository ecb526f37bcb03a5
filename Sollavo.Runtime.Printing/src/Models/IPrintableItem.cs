/*
 * Defines a printable unit that reaches the page in one of two forms: a WPF Visual laid out for a
 * given device layout, or direct drawing onto a renderer target. SupportsDirectRendering is
 * exposed beside the direct form, and the item is disposable.
 */
namespace Sollavo.Runtime.Printing.Models
{   
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    using Sollavo.Core.Layout;

    using Sollavo.Runtime.Presentation.Layout;
    using Sollavo.Runtime.Presentation.Rendering;

    public interface IPrintableItem : IPrintableItemBase, IIsFormSource, IPrintableWatermarkSupport,
        IDisposable
    {
        bool SupportsPageGrouping { get; set; }
        bool SupportsDirectRendering { get; }

        Visual GetVisual(IPrintLayout deviceLayout);
        Visual GetVisual(IPrintLayout deviceLayout, Point offset);
        PrintOptions GetVisualPrintOptions(IPrintLayout deviceLayout);
        ILayoutTargetCoordinates GetTargetCoordinates(IPrintLayout deviceLayout);
        /// <summary>
        /// The direct-drawing form renders onto the target at the given offset and returns
        /// SignatureBlock values as a sequence, which may be evaluated lazily.
        /// </summary>
        IEnumerable<SignatureBlock> RenderItem(IDirectDrawRendererTarget target, IPrintLayout deviceLayout, Point offset);

        IPrintableItem Clone();

        BookmarkData BookmarkData { get; }
        Point Margins { get; }
    }
}
