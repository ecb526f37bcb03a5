/*
 * Takes a lock named after the year on a client's stored forms before they open. ProcessAsync
 * resolves the client's form repository by name, tries to acquire the lock, and returns the lock's
 * disposable. When acquiring fails, it throws OpenException naming whoever holds the existing
 * lock, or a generic message after one retry.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure;

namespace Sollavo.IntelliForms.TaxManager
{
	[Export(typeof(IClientOpeningProcessor))]
	public class LockClientYearWhenOpening : IClientOpeningProcessor
	{
		private readonly IRepositoryResolver _repositoryResolver;

		[ImportingConstructor]
		public LockClientYearWhenOpening(IRepositoryResolver repositoryResolver)
		{
			_repositoryResolver = repositoryResolver;
		}

		async Task<IDisposable> IClientOpeningProcessor.ProcessAsync(string clientName, int year)
		{
			// A null or empty client name means there is no client to lock, so an empty disposable
			// is returned and no lock is taken.
			if (string.IsNullOrEmpty(clientName)) return Disposable.Empty;

			// Waits for the first client repository the resolver publishes.
			var clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
			var formRepository = await clientRepository.Items.GetItemAsync(clientName);

			Result<IDisposable> lockResult;
			var retried = false;
			// A failed acquire is retried once when no lock for this year is listed, so a lock
			// released between the attempt and the lookup leads to another attempt instead of an
			// error.
			while((lockResult = formRepository.TryAcquireLock(year.ToString(), "Open")).IsSuccess == false)
			{
				// The lock name is the year as text, the same name passed to TryAcquireLock, so
				// the lookup finds the lock that blocked the attempt.
				var yearLock = await formRepository.Locks.FirstOrDefaultAsync(l => l.LockName == year.ToString());

				if (yearLock != null)
				{
					// Placeholders are filled in order: {0} client name, {1} year, {2} the lock's
					// LockedBy value.
					throw new OpenException("{2} is currently working in {0}'s {1} forms.\nPlease try again after the forms are closed.".FormatWith(clientName, year, yearLock.LockedBy), "Client Locked");
				}

				if (retried)
				{
					throw new OpenException("{0}'s {1} forms could not be locked for opening.\nPlease try again.".FormatWith(clientName, year), "Client Locked");
				}
				retried = true;
			}

			return lockResult.Value;
		}
	}
}
