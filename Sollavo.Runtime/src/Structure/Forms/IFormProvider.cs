/*
 * Exposes the forms through an item provider keyed by FormKey.
 */
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms
{
    public interface IFormProvider
    {
        IItemProvider<FormKey, IForm> Forms { get; }
    }
}
