/*
 * Contract for checking memory use against a threshold and forcing collection.
 */
namespace Sollavo.Runtime
{
    public interface IMemoryHelper
    {
        bool OverMemoryThreshold(long workingSet64Bytes);
        void RunGarbageCollection();
    }
}
