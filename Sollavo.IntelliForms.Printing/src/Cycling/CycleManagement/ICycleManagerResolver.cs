/*
 * Chooses a cycle manager for each form and discards pooled managers.
 */
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	public interface ICycleManagerResolver
	{
		ICycleManager Resolve(IForm form, ICycleLogger logger);

		void FlushCache();
	}
}
