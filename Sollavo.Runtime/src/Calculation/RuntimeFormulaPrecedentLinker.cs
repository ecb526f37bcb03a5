/*
 * Walks a formula's components and, for each reference in it, links the node the reference
 * resolves to with the node that owns the formula. LinkPrecedents must set _currentNode before the
 * walk, since the visitor methods read it. Values, functions and flow control are ignored, and
 * every visit returns null.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation
{
    internal class RuntimeFormulaPrecedentLinker : IFormulaVisitor<System.UnusedType>
    {
        private readonly ICalculationContext _context;
        private CalculationNode _currentNode;

        public RuntimeFormulaPrecedentLinker(ICalculationContext context)
        {
            _context = context;
        }

        public void LinkPrecedents(IFormula formula, CalculationNode currentNode)
        {
            _currentNode = currentNode;
            formula.Accept(UnusedType.None, this);
        }

        public void VisitFormula(UnusedType context, int numComponents)
        {
        }

        public FlowControl VisitValue(UnusedType context, Variant value)
        {
            return null;
        }

        /// <summary>
        /// Resolves through the context's resolver and passes the out value to the node list's
        /// Link, with the resolved node first and the formula's node second.
        /// </summary>
        public FlowControl VisitReference(UnusedType context, IReference reference)
        {
            CalculationNode node;
            _context.ReferenceResolver.TryResolveToNode(reference, out node);
            _context.NodeList.Link(node, _currentNode);
            return null;
        }

        public FlowControl VisitFunction(UnusedType context, int functionId, int numArguments)
        {
            return null;
        }

        public FlowControl VisitFunction(UnusedType context, int functionId, IRuntimeFunction function,
            int numArguments)
        {
            return null;
        }

        public FlowControl VisitFlowControl(UnusedType context, FlowControl flow)
        {
            return null;
        }
    }
}
