/*
 * Orders uniform ids with the FastCompareTo extension instead of the full CompareTo;
 * UniformId.FastComparer exposes it.
 */
namespace Sollavo.Runtime.UniformIds
{
    internal class FastUniformIdComparer : System.Collections.Generic.IComparer<IUniformId>
    {
        public int Compare(IUniformId x, IUniformId y)
        {
            return x.FastCompareTo(y);
        }
    }
}
