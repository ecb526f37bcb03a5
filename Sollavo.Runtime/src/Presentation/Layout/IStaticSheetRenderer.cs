/*
 * Renders a laid-out sheet to a static render target and returns the signature blocks produced.
 * GetPages splits the sheet into pages for a device viewport, a viewport mapping and a form level;
 * one Render overload draws a single such page, and the other two draw with or without an explicit
 * viewport mapping. Signature names are held as state that can be cleared, set and read, and a
 * flag controls masking of sensitive information.
 */
using System.Collections.Generic;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Presentation.Rendering;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IStaticSheetRenderer
    {
        void ClearSignatureNames();

        void SetSignatureNames(IEnumerable<string> names);
        IEnumerable<string> GetSignatureNames();

        bool MaskSensitiveInformation { get; set; }

        IEnumerable<ISheetPage> GetPages(RectInt deviceViewport,
            IViewportMapping viewportMapping,
            FormAgencyLevel formLevel,
            ISheetLayout sheetLayout);

        IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, 
            IViewportMapping viewportMapping, ISheetLayout sheetLayout, ISheetPage page);

        IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget,
            IViewportMapping viewportMapping, ISheetLayout sheetLayout);

        IEnumerable<SignatureBlock> Render(IStaticRenderTarget renderTarget, ISheetLayout sheetLayout);

    }
}
