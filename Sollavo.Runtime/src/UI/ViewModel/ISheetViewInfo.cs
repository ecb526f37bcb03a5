using System;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// ISheetViewInfo objects define a view onto  a a sheet belonging to a form
    /// </summary>
    public interface ISheetViewInfo : IIdentifiable<Guid>
    {
        String DisplayName { get; }
        /// <summary>
        /// Flags can be changed after creation; HasFlag tests one flag.
        /// </summary>
        SheetViewInfoFlags Flags { get; set; }
        bool HasFlag(SheetViewInfoFlags flag);

        /// <summary>
        /// Position used when ordering views; Group collects related views.
        /// </summary>
        Int32 SortOrder { get; }
        String Group { get; }

        // allow one to get to the data 
        ISheetPresentation SheetPresentation { get; }
    }
}
