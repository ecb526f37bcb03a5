/*
 * Carries the required and the available form master ids of a request, plus a public
 * TransplantOption field that starts as Normal and that whoever handles the request may overwrite.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using Sollavo.Runtime.Structure.Forms.Masters;

    /// <summary>
    /// Параметры события запроса о перезнаначении.
    /// </summary>
    public class TransplantEventArgs
    {
        public TransplantOptions TransplantOption;

        public TransplantEventArgs(FormMasterId required, FormMasterId available)
        {
            this.Required = required;
            this.Available = available;
            TransplantOption = TransplantOptions.Normal;
        }

        public FormMasterId Required { get; private set; }

        public FormMasterId Available { get; private set; }
    }
}
