/*
 * Names two formset load stages: loading return data and loading a master.
 */
namespace Sollavo.Runtime.Structure.Forms.Client
{
  public enum FormsetLoadProgress
  {
    LoadingReturnData,
    LoadingMaster,
  }
}
