/*
 * Two-valued update result; UpToDate is the first member, so it is the default value.
 */
namespace Sollavo.IntelliForms.Update.Interfaces
{
   public enum UpdateStatus
   {
      UpToDate,
      UpdateAvailable
   }
}
