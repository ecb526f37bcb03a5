namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Runtime.Printing.Models;

    /// <summary>
    /// Chooses which pages appear in the custom copy tab.
    /// </summary>
    public interface ICustomPrintTabFilter
    {
        /// <summary>
        /// Determines if copy will be shown in print copies
        /// </summary>
        /// <returns> True if copy should be added to the  print copies pool </returns>
        bool Filter(IPrintablePage printablePage);
    }
}
