/*
 * Processes a client, given by name and year, as it opens, and returns an IDisposable.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IClientOpeningProcessor
    {
        Task<IDisposable> ProcessAsync(string clientName, int year);
    }
}
