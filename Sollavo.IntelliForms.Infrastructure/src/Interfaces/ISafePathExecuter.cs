/*
 * Runs asynchronous actions that depend on a path, handing each one an ISafeExecuterContext and
 * returning a Result. Optional flags ask for a retry after a location change and for throwing on
 * error.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.Core;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface ISafePathExecuter
    {
        Task<Result<T>> DoAsync<T>(Func<ISafeExecuterContext, Task<T>> action, bool retryAfterLocationChange = false);
        Task<Result<Unit>> DoAsync(Func<ISafeExecuterContext, Task> action, bool retryAfterLocationChange = false, bool throwExceptionOnError = false);
    }
}
