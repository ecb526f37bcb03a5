/*
 * Activates temporary participants of the given dormant types on a formset until Dispose
 * deactivates them, suiting a using scope.
 */
using Sollavo.Runtime.Calculation;

namespace Sollavo.Runtime.Structure.Forms
{
	public class ParticipantActivator : System.IDisposable
	{
		private readonly IFormset _formset;
		
		public ParticipantActivator(DormantType types, IFormset formset)
		{
			_formset = formset;
			_formset.ActivateTemporaryParticipants(types);
		}

		public void Dispose()
		{
			_formset.DeactivateTemporaryParticipants();
		}
	}
}
