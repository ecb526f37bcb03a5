/*
 * Anything whose cached data can be reset.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IHasCache
    {
        void ResetCache();
    }
}
