/*
 * Builds a form presentation either straight from a record, or from raw bytes that
 * FormPresentationRecord.Read turns into a record first.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    public static class RecordBasedFormPresentationFactory
    {
        public static IFormPresentation Create(FormPresentationRecord record)
        {
            return new FormPresentation(record);
        }

        public static IFormPresentation Create(byte[] data)
        {
            return new FormPresentation(FormPresentationRecord.Read(data));
        }
    }
}
