/*
 * Maps formset data to formset data with its form master versions normalized.
 */
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IFormMasterVersionNormalizer
  {
    IFormsetData NormalizeMasterVersions(IFormsetData formsetData);
  }
}
