/*
 * Loads, creates, saves and deletes per-package copy repositories for a user, and supplies a
 * default copy item by copy name.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Printing.Storage;

    public interface IPacketsPrintCopyProvider
    {
        IPrintCopyRepository LoadCopyRepository(string packageName, string userName);
        IPrintCopyRepository LoadOrCreateCopyRepository(string packageName, string userName);
        void SaveCopyRepository(string packageName, IPrintCopyRepository copyRepository, string userName);
        void DeleteCopyRepository(string packageName, string userName);
        void DeleteCopyRepository(string packageName, string copyName, string userName);
        /// <summary>
        /// userName defaults to null, so callers may omit it.
        /// </summary>
        bool AnyCopyRepositoryCreated(string userName = null);
        IPrintCopyItem GetDefaultCopyItem(string copyName);       
    }
}
