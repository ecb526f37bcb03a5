/*
 * Exposes an active form together with a uniform id.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public interface IHasActiveForm
  {
    IForm ActiveForm { get; }
    IUniformId UniformId { get; }
  }
}
