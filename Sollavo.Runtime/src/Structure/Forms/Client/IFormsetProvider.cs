/*
 * Exposes the formset that a provider currently treats as active.
 */
namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IFormsetProvider
  {
    IFormset ActiveFormset { get; }
  }
}
