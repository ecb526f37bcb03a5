/*
 * Records form keys under two roles: the active form and the prior active form.
 */
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
	public interface IViewStateStore
	{
		void SetActiveFormInformation(FormKey activeForm);
		void SetPriorActiveInformation(FormKey priorActiveForm);
	}
}
