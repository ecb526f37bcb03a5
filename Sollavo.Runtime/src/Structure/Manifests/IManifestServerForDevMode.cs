/*
 * Extends the manifest server with a settable form master repository.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Manifests
{
    public interface IManifestServerForDevMode : IManifestServer
    {
        IFormMasterRepository MasterRepository { get; set; }
    }
}
