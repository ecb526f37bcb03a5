/*
 * Tells whether a status refers to the download stage or the processing stage.
 */
namespace Sollavo.Brasaren.Updating
{
    public enum StatusType
    {
        Download,

        Process
    }
}
