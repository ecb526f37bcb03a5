/*
 * Contract for a periodic update checker that publishes form and application update status streams
 * and lets callers report a form update status.
 */
using System;

namespace Sollavo.IntelliForms.Update.Interfaces
{
   public interface IPeriodicUpdateChecker
   {
      IObservable<UpdateStatus> OnFormUpdateChecked { get; }
      IObservable<UpdateStatus> OnApplicationUpdateChecked { get; }

      void FireFormUpdateStatus(UpdateStatus status);
   }
}
