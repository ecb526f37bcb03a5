/*
 * Exposes the current client and profile repositories as observables and rebuilds both when
 * UpdateRepositories is called.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces;
using System;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public interface IRepositoryResolver
    {
        IObservable<IClientRepository> ClientRepository { get; }
        IObservable<IFormRepository> ProfileRepository { get; }
        Task UpdateRepositories();
    }
}
