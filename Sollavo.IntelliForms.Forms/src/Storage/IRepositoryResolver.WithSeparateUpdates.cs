/*
 * Exposes client and profile repositories as observables and lets callers refresh them together or
 * one at a time.
 */
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces;

using System;
namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IRepositoryResolver
	{
		Task UpdateRepositories();

		Task UpdateClientRepository();

		Task UpdateProfileRepository();

		IObservable<IClientRepository> ClientRepository { get; }

		IObservable<IFormRepository> ProfileRepository { get; }
	}
}
