/*
 * Holds named RuntimeValue variables, with a count, a list of names, get, set, an existence check
 * and removal by name.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms.Common
{
  public interface IVariableSet
  {
    int Count { get; }
    IEnumerable<string> Names { get; }
    RuntimeValue GetVariable(string name);
    void SetVariable(string name, RuntimeValue value);
    bool HasVariable(string name);
    void RemoveVariable(string name);
  }
}
