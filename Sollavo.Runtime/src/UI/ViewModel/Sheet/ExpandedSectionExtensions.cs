using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    internal static class ExpandedSectionExtensions
    {
        extension(IExpandedSection section)
        {
            /// <summary>
            /// The record cursor behind a section that the sheet layout expanded.
            /// </summary>
            public ISheetSectionCursor Cursor
            {
                get { return ((SheetDimensionAdapter.SectionData)section).Cursor; }
            }
        }
    }
}
