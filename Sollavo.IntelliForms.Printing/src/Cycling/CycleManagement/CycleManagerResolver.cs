using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	public class CycleManagerResolver : ICycleManagerResolver
	{
		public CycleManagerResolver()
		{
			FlushCache();
		}

		Dictionary<IForm, ICycleManager> _cache;

		public ICycleManager Resolve(IForm form, ICycleLogger logger)
		{
			var isStepwiseCyclingCell = form.GetCellByName("PrintStepwiseCycling");
			// A missing or false PrintStepwiseCycling cell gives a fresh array manager each call;
			// only stepwise managers are pooled.
			if (isStepwiseCyclingCell == null || !isStepwiseCyclingCell.Value.AsBool)
			{
				return new ArrayCycleManager(logger);
			}

			return ResolveIterationManager(form, logger);
		}

		private ICycleManager ResolveIterationManager(IForm form, ICycleLogger logger)
		{
			// the iteration manager, when used to enumerate cycles, writes to cells
			// on the form. the _cache is used as a pool of iteration managers "by form".
			if (!_cache.TryGetValue(form, out var manager))
			{
				manager = new IterationCycleManager(logger);
				_cache[form] = manager;
			}
			return manager;
		}

		/// <summary>
		/// Invoked during cycle initialization to flush the cache and
		/// discard any reminent post-run changes to how the print boxes are managed.
		/// </summary>
		public void FlushCache()
		{
			// Replaces the pool, so managers already handed out keep any cancel flag they had but
			// are no longer returned.
			_cache = new Dictionary<IForm, ICycleManager>();
		}
	}
}
