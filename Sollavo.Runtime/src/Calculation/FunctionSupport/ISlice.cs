/*
 * Describes an index selector applied to a target length. A slice can be a single index, a range
 * given as start plus count, a set of indices whose names resolveName turns into numbers, or a
 * lambda. Each method takes a ref gotError flag for reporting errors.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public enum SliceType
    {
        Simple,

        SimpleRange,

        Set,

        Lambda,

        LambdaSet
    }

    public interface ISlice
    {
        SliceType SliceType( int targetLength );

        int Index( int targetLength, ref bool gotError );

        int Range( int targetLength, out int count, ref bool gotError );

        IEnumerable<int> Indices( int targetLength, Func<string, int> resolveName, ref bool gotError );

        Variant Lambda { get; }
    }
}
