/*
 * Collects entries about a print cycle: copies, forms with their page category, cycle numbers, and
 * index numbers with cell and sheet details. Flush is offered alongside.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Runtime.Presentation;

    public interface ICycleLogger
    {
        void Flush();
        void AddCopyEntry(string copyName);
        void AddFormEntry(string formName, PageCategory pageCategory);
        void AddCycleNumEntry(string cycleNumName, int cycleNumValue);
        void AddIndexNumEntry(string indexNumName, int indexNumValue, string printCellName, string printCellValue, string sheetName); 
    }
}
