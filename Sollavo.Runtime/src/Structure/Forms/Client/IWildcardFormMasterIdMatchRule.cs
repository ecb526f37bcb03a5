/*
 * Decides whether a candidate form master id matches a given id.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface IWildcardFormMasterIdMatchRule
  {
    bool Match(FormMasterId id, FormMasterId candidateId);
  }
}
