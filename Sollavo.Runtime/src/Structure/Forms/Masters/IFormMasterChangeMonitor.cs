/*
 * Pairs notify methods with observable streams for form master updates and deletions, each
 * carrying the affected master id.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
  public interface IFormMasterChangeMonitor
  {
    IObservable<FormMasterId> FormMasterUpdated { get; }

    void NotifyFormMasterUpdated(FormMasterId formMasterId);

    IObservable<FormMasterId> FormMasterDeleted { get; }

    void NotifyFormMasterDeleted(FormMasterId formMasterId);
  }
}
