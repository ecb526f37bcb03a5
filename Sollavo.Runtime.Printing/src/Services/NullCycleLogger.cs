/*
 * ICycleLogger that does nothing: every call, including Flush, returns at once without storing or
 * writing anything.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Runtime.Presentation;

    public class NullCycleLogger : ICycleLogger
    {
        public void Flush()
        {
        }

        public void AddCopyEntry(string copyName)
        {
        }

        public void AddFormEntry(string formName, PageCategory pageCategory)
        {
        }

        public void AddCycleNumEntry(string cycleNumName, int cycleNumValue)
        {
        }

        public void AddIndexNumEntry(string indexNumName, int indexNumValue, string printCellName, string printCellValue, string sheetName)
        {
        }
    }
}
