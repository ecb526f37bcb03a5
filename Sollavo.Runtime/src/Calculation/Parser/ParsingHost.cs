/*
 * Parses formula text by handing it to the supplied AST parser, and keeps a stack of lambda
 * argument-name lists while a lambda body is walked. Lambda handling pushes each lambda's names
 * before parsing its body and pops them afterwards, so pushes and pops must pair. Subclasses
 * decide how references are created.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Parser
{
    public abstract class ParsingHost : IParsingHost
    {
        protected readonly IList<IList<string>> _lambdaArgumentStack;
        private readonly IAstParser _astParser;
        protected readonly IReferenceCreator _referenceCreator;

        public IFunctionLibrary FunctionLibrary { get; private set; }

        protected ParsingHost(IFunctionLibrary functionLibrary, IAstParser astParser, IReferenceCreator referenceCreator)
        {
            _referenceCreator = referenceCreator;
            FunctionLibrary = functionLibrary;
            _astParser = astParser;

            _lambdaArgumentStack = new List<IList<string>>();
        }

        public IAstNode Parse(string formula)
        {
            return _astParser.Parse(formula);
        }

        public void PushLambdaContext(IList<string> arguments)
        {
            // Inserting at index 0 keeps the innermost lambda's names first in the list.
            _lambdaArgumentStack.Insert(0, arguments);
        }

        public abstract IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable);

        public void PopLambdaContext()
        {
            // Calling this with no pushed context makes RemoveAt throw
            // ArgumentOutOfRangeException.
            _lambdaArgumentStack.RemoveAt(0);
        }
    }
}
