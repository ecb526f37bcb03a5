using Sollavo.IntelliForms.Forms;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.ProfileImports
{
    /// <summary>
    /// Fills a profile form from one imported row: each value goes into the cell that its key's
    /// import info names. Where the row's profile type is the second type of the key and the key
    /// names a second field (a Dorlalia row imported as a business), that field takes the value.
    /// Keys with no field, and blank values, fill nothing.
    /// </summary>
    public class ApplyProfileImportToForm
    {
        public void Apply(IMetadata profile, IFormData formData, ProfileTypes profileType)
        {
            foreach (var pair in profile)
            {
                var info = pair.Key.GetProfileImportInfo();
                if (info == null)
                    continue;

                var field = info.ProfileType2 == profileType && !string.IsNullOrEmpty(info.FormField2)
                    ? info.FormField2
                    : info.FormField;
                var value = pair.Value as string;
                if (string.IsNullOrEmpty(field) || string.IsNullOrWhiteSpace(value))
                    continue;

                formData.Cells.GetOrCreateItem(field, out _).Value = value;
            }
        }
    }
}
