using System.ComponentModel;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// How a queryable data source is sorted: by the named property, in the given direction. It
    /// stands for WindowsBase's System.ComponentModel.SortDescription, so that the storage code
    /// needs no WPF assembly.
    /// </summary>
    public struct SortDescription
    {
        public SortDescription(string propertyName, ListSortDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; private set; }

        public ListSortDirection Direction { get; private set; }
    }
}
