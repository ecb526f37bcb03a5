/*
 * Two stages reported for saving a return: started and complete.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    public enum SaveReturnStage
    {
        Started, Complete
    }
}
