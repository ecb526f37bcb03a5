/*
 * Holds the destination settings a ValueDuplicator needs to rebind references and arrays.
 */
namespace Sollavo.Runtime.Calculation.Values.Services
{
  using Sollavo.Runtime.Calculation.Reference;
  using Sollavo.Runtime.UniformIds;

  public class ValueDuplicatorContext
  {
    public INavigableByUniformId DstIdNavigator { get; set; }

    public IReferenceCreator DstReferenceCreator { get; set; }
  }
}
