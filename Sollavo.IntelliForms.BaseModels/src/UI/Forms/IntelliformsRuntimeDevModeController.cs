/*
 * Both flags always report false, because nothing in the class sets them.
 */
using Sollavo.Runtime;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	public class IntelliformsRuntimeDevModeController : IRuntimeDevModeController
	{
		public bool IsDevModeEnabled { get; private set; }

		public bool AllowXlockedOverridePinkColor { get; private set; }
	}
}
