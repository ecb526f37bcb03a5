/*
 * Context handed to safely executed actions so that they can jump to an error.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface ISafeExecuterContext
    {
        void JumpToError();
    }
}
