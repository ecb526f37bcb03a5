/*
 * Extends the multi-year form master repository with a root directory path.
 */
namespace Sollavo.IntelliForms.Forms
{
    public interface IFileBasedMultiYearFormMasterRepository : IMultiYearFormMasterRepository
    {
        string RootDirectory { get; }
    }
}
