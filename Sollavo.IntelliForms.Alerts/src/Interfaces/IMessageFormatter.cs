/*
 * Produces a formatted message string from a form master descriptor and a raw message.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IMessageFormatter
    {
        string GetFormattedMessage(IFormMasterDescriptor formMasterDescriptor, string message);
    }
}
