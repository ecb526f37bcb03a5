/*
 * Exposes a host's formsets as an item provider keyed by string.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IFormsetHost
  {
    IItemProvider<string, IFormset> Formsets { get; }
  }
}
