/*
 * Disposable async repository of client descriptors keyed by string, yielding form repositories,
 * with a connection flag.
 */
using System;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IClientRepository : IAsyncRepository<string, ClientDescriptor, IFormRepository>, IDisposable
	{
		bool IsConnected { get; }
	}
}
