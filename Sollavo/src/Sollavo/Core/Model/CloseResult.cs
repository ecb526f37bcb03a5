/*
 * Outcome of a close request: Canceled is 0, Closed 1 and NotFound 2.
 */
namespace Sollavo.Core.Model
{
    public enum CloseResult
    {
        Canceled = 0,
        Closed,
        NotFound
    }
}
