/*
 * Lets dictionaries and sets key on uniform ids of any implementation, pairing IsEqualTo with the
 * shared hash helper so that equal ids hash alike.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.Collections.Generic;

    public class UniformIdEqualityComparer : IEqualityComparer<IUniformId>
    {
        public static readonly IEqualityComparer<IUniformId> Default = new UniformIdEqualityComparer();

        public bool Equals(IUniformId x, IUniformId y) => x.IsEqualTo(y);

        public int GetHashCode(IUniformId obj) => UniformIdExtensions.GetHashCode(obj);
    }
}
