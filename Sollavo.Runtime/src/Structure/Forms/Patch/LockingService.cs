using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
	/// <summary>
	/// Named locks held within this process. AcquireLock gives null while another holder has the
	/// name; disposing what it gives frees the name again.
	/// </summary>
	public class LockingService
	{
		public static LockingService Current { get; } = new LockingService();

		private readonly HashSet<string> _heldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public IDisposable AcquireLock(string name, string reason)
		{
			lock (_heldNames)
			{
				if (!_heldNames.Add(name))
					return null;
			}
			return Disposable.Create(() =>
			{
				lock (_heldNames)
				{
					_heldNames.Remove(name);
				}
			});
		}
	}
}
