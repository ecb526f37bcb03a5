/*
 * An owner, navigable by uniform id, that is told when one of its owned objects is disposed.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IObjectOwner<TOwnedObject> : INavigableByUniformId
    {
        void OnOwnedObjectDisposed(TOwnedObject obj);
    }
}
