/*
 * Exposes the laid-out text watermarks that a provider holds.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.UI.ViewModel
{
	public interface IWatermarkProvider
	{
		IEnumerable<LayedOutTextWatermark> Watermarks { get; }
	}
}
