/*
 * Carries a formset and its data to PreCalculate subscribers. FormsNotLoadedTracker, for example,
 * matches on Formset.Id.
 */
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Client
{
	public class FormsetPreCalculateArgs
    {
		public IFormset Formset { get; set; }
	    public IFormsetData FormsetData { get; set; }

		public FormsetPreCalculateArgs(IFormset formset, IFormsetData formsetData)
		{
			Formset = formset;
		    FormsetData = formsetData;
		}
	}
}
