/*
 * Holds a column index and name, set by the constructor; private setters block outside changes.
 */
namespace Sollavo.Core.Matrix.Tables
{
    public class ColumnDescriptor
    {
        public ColumnDescriptor(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
    }
}
