/*
 * Holds a named event with its context id and up to three runtime-value arguments as plain public
 * fields.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values
{
    public class GenEventData
    {
        public string Name;

        public IUniformId Context;

        public RuntimeValue Arg1;

        public RuntimeValue Arg2;

        public RuntimeValue Arg3;
    }
}
