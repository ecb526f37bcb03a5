/*
 * Receives each document page together with its page number so that information can be gathered.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Runtime.Printing.Models;

    public interface IDocumentPageInfoCollector
    {
        void CollectInfo(int pageNumber, IDocumentPage documentPage);
    }
}
