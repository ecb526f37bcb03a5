/*
 * An item provider of stored masters by id, plus a lookup that takes an allowUpdates switch.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
  public interface IFormMasterItemProvider : IItemProvider<FormMasterId, IStoredFormMaster>
  {
    IStoredFormMaster GetItemAllowUpdates(FormMasterId key, bool allowUpdates);
  }
}
