/*
 * Yields a formset id and data pair for persisting, and is hidden from editor completion lists.
 */
using System.ComponentModel;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IHasPersistableFormsetData
  {
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    IPersistableFormsetData GetPeristableData();
  }
}
