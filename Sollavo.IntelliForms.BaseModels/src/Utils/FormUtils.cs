namespace Sollavo.IntelliForms.BaseModels.Utils
{
    using System.Collections.Generic;
    using System.Linq;

    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.Structure.Forms.Masters.Storage;

    public static class FormUtils
    {
        private const string InternalFormGroup = "h";

        /// <summary>
        /// The names of the masters in the repository that are for the program's internal use (form
        /// group "h", the group that can never be added), such as HIDDENWB.
        /// </summary>
        public static IEnumerable<string> GetInternalForms(IFormMasterRepository formsRepo)
        {
            return formsRepo.Descriptors.AsEnumerable()
                .Where(d => d.Metadata.HasValue(FormMasterMetadata.FormGroup)
                            && d.Metadata.GetValue(FormMasterMetadata.FormGroup).AsString == InternalFormGroup)
                .Select(d => d.Id.Name)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The name shown for one of several copies of a form: its display name and its instance id.
        /// </summary>
        public static string GetFormNameWithMultipleCopies(string formDisplayName, int instanceId)
        {
            return $"{formDisplayName} ({instanceId})";
        }
    }
}
