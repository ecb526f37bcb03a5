using Sollavo.Core.Security;

namespace Sollavo.SecurityManager.Interfaces
{
    /// <summary>
    /// The security manager's service: the signed-in user whose print packets are edited.
    /// </summary>
    public interface ISecurityManagerService : ISecurityManagerServiceBase
    {
    }
}
