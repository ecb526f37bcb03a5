/*
 * Holds a running counter that IncrementSequence advances by the given amount; negative amounts
 * decrease it.
 */
namespace Sollavo.Taxes.ElectronicFiling
{
    public class SequenceProvider : ISequenceProvider
    {
        public long Current { get; set; }

        public void IncrementSequence( long aIncrement )
        {
            Current += aIncrement;
        }
    }
}
