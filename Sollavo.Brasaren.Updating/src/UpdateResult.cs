/*
 * Outcome codes for an update operation, with Complete as an alias of Success. Transfer and I/O
 * errors are numbered from 1, and the remaining outcomes from 100.
 */
namespace Sollavo.Brasaren.Updating
{
    public enum UpdateResult
    {
        Success = 0,

        Complete = Success,

        Failed = 1,

        BadChecksum = 2,

        InvalidUri = 3,

        InvalidUriSecurity = 4,

        ResponseErr = 5,

        IoErr = 6,

        FileMoveErr = 100,

        NotAvailable = 101,

        NotFound = 102,

        SuccessWithErrors = 103,

        SuccessWithProgramUpdateAvailable = 104
    }
}
