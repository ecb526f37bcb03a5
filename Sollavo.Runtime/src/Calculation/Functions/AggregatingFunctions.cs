/*
 * Defines state types for aggregating functions. DoubleAggregatorState carries an InRange flag, a
 * count and a double value. LogicalAggregatorValue is a three-way state whose Initial member tells
 * the starting state apart from True and False.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Calculation.Functions
{
    public struct DoubleAggregatorState
    {
        public bool InRange;
        public int Count;
        public double Value;
    }

    public enum LogicalAggregatorValue
    {
        True,
        False,
        Initial
    }
}
