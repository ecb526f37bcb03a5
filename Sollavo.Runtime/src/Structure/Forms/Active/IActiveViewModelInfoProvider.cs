/*
 * Supplies a selected record number alongside the current set of form view models.
 */
using System.Collections.Generic;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IActiveViewModelInfoProvider
  {
    int SelectedRecordNum { get; }
    IEnumerable<IFormViewModel> FormViewModels { get; }
  }
}
