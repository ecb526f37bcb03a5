using Sollavo.Core.Model;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.Intelliforms.ClientForms.UI
{
	/// <summary>
	/// One marked form in the Delete Marked Forms dialog. A form that cannot be deleted (its
	/// year is open) has CanSelect false: its check box cannot be ticked, and Details tells why.
	/// </summary>
	public class FormToDelete : Selectable<IFormDescriptor>
	{
		public FormToDelete(IFormDescriptor item) : base(item)
		{
			CanSelect = true;
		}

		public bool CanSelect { get; set; }

		public string Details { get; set; }

		public int Year { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }

		protected override bool CanChangeSelection(bool newValue)
		{
			if (newValue && !CanSelect)
				return false;
			return base.CanChangeSelection(newValue);
		}
	}
}
