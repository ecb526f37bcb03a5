/*
 * Converts a form presentation into its form presentation record.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    public interface IFormPresentationRecordConverter
    {
        FormPresentationRecord Convert(IFormPresentation presentation);
    }
}
