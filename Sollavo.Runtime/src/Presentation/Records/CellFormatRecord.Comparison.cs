namespace Sollavo.Runtime.Presentation.Records
{
    public partial struct CellFormatRecord
    {
        /// <summary>
        /// Ordering and equality go through the shared comparer, as for every other ICellFormat.
        /// </summary>
        public int CompareTo(ICellFormat other)
        {
            return CellFormatComparer.Default.Compare(this, other);
        }

        public bool Equals(ICellFormat other)
        {
            return CompareTo(other) == 0;
        }
    }
}
