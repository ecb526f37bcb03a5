/*
 * Disposable, identifiable async repository of form descriptors and stored forms keyed by string,
 * which also reports named locks as observable streams and lets callers acquire or remove them.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Document;
using Sollavo.IntelliForms.BaseModels.Interfaces;


namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IFormRepository : IAsyncRepository<string, IFormDescriptor, IAsyncStoredForm>, IDisposable, IIdentifiable<string>
	{
		IObservable<Lock> Locks { get; }

		IObservable<Lock> OnLockAdded { get; }

		IObservable<string> OnLockRemoved { get; }

		bool EnableRaisingEvents { get; set; }

		Result<IDisposable> TryAcquireLock(string name, string reason);

		bool TryRemoveLock(string name);

		Lock GetLockExplicitly(string name);

		bool IsConnected { get; }
	}
}
