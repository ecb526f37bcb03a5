/*
 * A registry mapping function ids to canonical names, runtime functions and unparse info. Lookups
 * take a throwIfNotFound flag, and the int? return type of GetFunctionId and GetNewFunctionId
 * allows null. AllFunctions yields (id, name, function) triples.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollavo.Runtime.Calculation.Unparser;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public interface IFunctionLibrary
    {
        int? GetFunctionId( string functionName, bool throwIfNotFound );
        string GetFunctionName( int functionId, bool throwIfNotFound );
        IRuntimeFunction Lookup( int functionId, bool throwIfNotFound );
        IRuntimeFunction Add( int functionId, string canonicalName, IRuntimeFunction function );
        int? GetNewFunctionId();

        IEnumerable<Tuple<int, string, IRuntimeFunction>> AllFunctions { get; }

        IFunctionUnparseInfo UnparseInfo( int functionId );
    }
}
