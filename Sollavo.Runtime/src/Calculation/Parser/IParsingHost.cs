/*
 * Services a parser relies on: turning AstReference values into IReference objects for a context,
 * looking up functions and parsing formula text. PushLambdaContext and PopLambdaContext form a
 * stack of lambda argument lists, so each push pairs with a pop.
 */
using System.Collections.Generic;

using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Parser
{
    public interface IParsingHost
    {
        IReference CreateReference( INavigableByUniformId context, AstReference astReference, bool forcePortable );

        IFunctionLibrary FunctionLibrary { get; }

        IAstNode Parse( string formula );

        void PushLambdaContext( IList<string> arguments );
        void PopLambdaContext();
    }
}
