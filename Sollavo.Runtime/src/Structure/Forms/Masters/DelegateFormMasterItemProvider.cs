/*
 * Wraps the delegate-based item provider so form master lookups can pass an allow-updates flag.
 * GetItemAllowUpdatesDelegate must be assigned before GetItemAllowUpdates is called, or the call
 * throws ArgumentNullException.
 */
using System;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public class DelegateFormMasterItemProvider : DelegateItemProvider<FormMasterId, IStoredFormMaster>, IFormMasterItemProvider
    {
        public Func<FormMasterId, bool, IStoredFormMaster> GetItemAllowUpdatesDelegate { get; set; }
        public IStoredFormMaster GetItemAllowUpdates(FormMasterId key, bool allowUpdates)
        {
            if (GetItemAllowUpdatesDelegate == null)
            {
                throw new ArgumentNullException("GetItemAllowUpdatesDelegate member not delegated");
            }

            return GetItemAllowUpdatesDelegate(key, allowUpdates);
        }
    }
}
