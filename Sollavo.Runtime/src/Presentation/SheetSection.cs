/*
 * Describes one section of a sheet: its orientation and type, where it starts, its stride, the
 * visible record limits, the bound array id and the active record name.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    internal class SheetSection : ISheetSection
    {
        public SheetSection(string id)
        {
            Id = id;
            // Starts empty rather than null.
            ActiveRecordName = "";
        }

        public string Id { get; private set; }

        public SectionOrientation Orientation { get; set; }

        public SheetSectionType SectionType { get; set; }

        public int Start { get; set; }

        public int Stride { get; set; }

        public int MinVisibleRecords { get; set; }

        public int MaxVisibleRecords { get; set; }

        public IUniformId BoundArray { get; set; }

        public string ActiveRecordName { get; set; }
    }
}
