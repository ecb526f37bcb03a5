/*
 * Creates a formset on a host under a given name, refusing with InvalidOperationException when the
 * host already returns a formset for that name.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public static class FormsetHostExtensions
  {
    public static IFormset CreateFormset(this IFormsetHost formsetHost,
                                         string name)
    {
      if (formsetHost.Formsets.GetItem(name) != null)
      {
        throw new InvalidOperationException("Form with this name already exists");
      }
      // The lookup above ran without the flag and returned null, so the formset is obtained by
      // calling GetItem again with true.
      return formsetHost.Formsets.GetItem(name, true);
    }
  }
}
