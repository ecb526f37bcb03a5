/*
 * Declares one parameterless operation that moves to a starting cell.
 */
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Presentation
{
    public interface IStartCellProcessor
    {
        void GotoStartCell();
    }
}
