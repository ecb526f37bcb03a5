/*
 * Tells whether a document lock was taken for opening by IntelliForms under the current machine
 * and user name.
 */
using System;
using Sollavo.Core.Document;

namespace Sollavo.IntelliForms.Infrastructure
{
  public static class ExtensionMethods
  {
    public static bool IsMyLock(this Lock lockObj)
    {
      // The comparisons are ordinal and case-sensitive, so a differently cased machine name yields
      // false.
      return lockObj.LockedOnMachine == Environment.MachineName && lockObj.LockedBy == Environment.UserName && lockObj.LockReason == "Open" && lockObj.LockingApplication == "IntelliForms";
    }
  }
}
