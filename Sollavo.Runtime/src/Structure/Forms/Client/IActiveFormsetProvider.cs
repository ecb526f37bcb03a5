/*
 * A formset provider that also exposes the active cell view model.
 */
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IActiveFormsetProvider : IFormsetProvider
  {
    IActiveCellViewModel ActiveCell { get; }
  }
}
