/*
 * Gives access to an object's set of named runtime variables.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
  public interface IHasVariableSet
  {
    IVariableSet VarSet { get; }
  }
}
