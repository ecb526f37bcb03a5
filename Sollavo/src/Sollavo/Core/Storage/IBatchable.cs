/*
 * Exposes a Batch switch together with an Update method.
 */
namespace Sollavo.Core.Storage
{
    public interface IBatchable
    {
        bool Batch { get; set; }
        void Update();
    }
}
