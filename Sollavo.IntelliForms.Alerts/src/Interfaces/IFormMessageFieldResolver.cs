/*
 * Returns a string value derived from a form master descriptor and a given text.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IFormMessageFieldResolver
    {
        string GetValue(IFormMasterDescriptor formMasterDescriptor, string text);
    }
}
