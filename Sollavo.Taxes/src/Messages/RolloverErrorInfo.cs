/*
 * Describes a failed rollover: the error type set at construction, plus an optional exception,
 * lock holder and form availability.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Taxes.Messages
{
  public class RolloverErrorInfo
  {
    public RolloverErrorInfo(RolloverError type)
    {
      Type = type;
    }

    public RolloverError Type { get; set; }

    public Exception Exception { get; set; }

    public string LockedBy { get; set; }

    public bool AnyFormsAvailable { get; set; }

    public IEnumerable<string> UnavailalbeForms { get; set; }
  }
}
