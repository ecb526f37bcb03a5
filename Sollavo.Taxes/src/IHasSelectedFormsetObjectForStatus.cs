/*
 * Exposes the selected formset id, plus a message for when none is selected.
 */
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Taxes
{
    public interface IHasSelectedFormsetObjectForStatus
    {
        FormsetId SelectedFormsetId { get; }
        string NoSelectedFormsetIdMessage { get; }
    }
}
