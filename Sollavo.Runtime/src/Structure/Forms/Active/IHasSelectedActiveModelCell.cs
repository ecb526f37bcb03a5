/*
 * Extends the active-form holder with a selected model cell and an active view position.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IHasSelectedActiveModelCell : IHasActiveForm
  {
    ICell SelectedActiveModelCell { get; }
    ViewPosId ActiveViewPosition { get; }
  }
}
