/*
 * Exposes, for any element navigable by uniform id, the Formset it belongs to.
 */
using Sollavo.Core.Collections;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IActiveFormsetElement : INavigableByUniformId
  {
    IFormset Formset { get; }
  }
}
