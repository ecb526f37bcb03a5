/*
 * Rebuilds formula text from a formula's postfix components, which are visited in order while a
 * stack of partial strings is kept. Values and references push their rendered text. A function
 * pops its arguments and pushes them wrapped in the pieces its unparse info supplies. A condition
 * records where its IF ends, and every later component passes through HandleDeferredTokens, which
 * folds the top two or three strings into IF(...) once that position is reached. Unparse builds a
 * fresh visitor for each call, and the finished text is the string left on top of the stack.
 */
using Sollavo.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Unparser
{
    public class FormulaUnparser : IFormulaUnparser
    {
        /// <summary>
        /// May be null; the visitor then writes each function as its numeric id followed by its
        /// arguments.
        /// </summary>
        private readonly IFunctionLibrary _functionLibrary;

        public FormulaUnparser()
            : this(FunctionLibrary.Default)
        {
        }

        public FormulaUnparser(IFunctionLibrary functionLibrary)
        {
            _functionLibrary = functionLibrary;
        }

        public string Unparse(INavigableByUniformId context, IFormula formula, IUnparseContextAdjuster contextAdjuster = null)
        {
            var unparser = new UnparserInstance(_functionLibrary, context, contextAdjuster);
            formula.Accept(UnusedType.Value, unparser);
            return unparser.GetResult();
        }

        private class UnparserInstance : IFormulaVisitor<UnusedType>
        {
            private readonly IFunctionLibrary _functionLibrary;
            private readonly INavigableByUniformId _context;
            private readonly IUnparseContextAdjuster _contextAdjuster;
            /// <summary>
            /// Counts the components handled so far. A condition adds one directly; every other
            /// component adds one inside HandleDeferredTokens.
            /// </summary>
            private int _currentPos;
            /// <summary>
            /// Pending IFs: Item1 is the position at which the IF is complete and Item2 its
            /// argument count, 2 without a false branch and 3 with one. The latest condition is on
            /// top and is checked first.
            /// </summary>
            private readonly Stack<Tuple<int, int>> _deferredIf = new Stack<Tuple<int, int>>();
            private readonly Stack<string> _stack = new Stack<string>();

            public UnparserInstance(IFunctionLibrary functionLibrary, INavigableByUniformId context, IUnparseContextAdjuster contextAdjuster)
            {
                _functionLibrary = functionLibrary;
                _context = context;
                _contextAdjuster = contextAdjuster;
            }

            /// <summary>
            /// Resets position tracking only; the text stack is not cleared, so one instance serves
            /// one formula.
            /// </summary>
            public void VisitFormula(UnusedType context, int numComponents)
            {
                _currentPos = 0;
                _deferredIf.Clear();
            }

            public FlowControl VisitValue(UnusedType context, Variant value)
            {
                var valAsString = ValueToString(_context, value);
                valAsString = HandleDeferredTokens(valAsString);
                _stack.Push(valAsString);
                return null;
            }

            public FlowControl VisitReference(UnusedType context, IReference reference)
            {
                var referenceString = ReferenceToString(_context, reference);
                referenceString = HandleDeferredTokens(referenceString);
                _stack.Push(referenceString);
                return null;
            }

            /// <summary>
            /// Arguments are popped in reverse so that args[0] is the first argument, the deepest
            /// on the stack. They are then interleaved with the pieces for each position. With
            /// call-style symbol SUM and arguments a, b and c, the pieces are "SUM(", ",", "," and
            /// ")", giving SUM(a,b,c).
            /// </summary>
            public FlowControl VisitFunction(UnusedType context, int functionId, int numArguments)
            {
                var sb = new StringBuilder();
                var args = new string[numArguments];
                for(int i = numArguments - 1; i >= 0; --i)
                {
                    args[i] = _stack.Pop();
                }

                // With no library, function 7 with arguments a and b is written as 7(a,b).
                if (_functionLibrary == null)
                {
                    var result2 = HandleDeferredTokens(args.JoinWithDelimiter(functionId + "(", ",", ")"));
                    _stack.Push(result2);
                    return null;
                }

                var functionInfo = _functionLibrary.UnparseInfo(functionId);
                sb.Append(functionInfo.UnparsedText(UnparsedOperatorPosition.PreFix, 0, numArguments));
                if (0 < numArguments)
                {
                    sb.Append(args[0]);
                    if (1 < numArguments)
                    {
                        sb.Append(functionInfo.UnparsedText(UnparsedOperatorPosition.FirstInFix, 1, numArguments));
                        sb.Append(args[1]);
                    }

                    for (int i = 2; i < numArguments; ++i)
                    {
                        sb.Append(functionInfo.UnparsedText(UnparsedOperatorPosition.SubsequentInFix, i, numArguments));
                        sb.Append(args[i]);
                    }
                }
                sb.Append(functionInfo.UnparsedText(UnparsedOperatorPosition.PostFix, numArguments, numArguments));
                // Passing the text through HandleDeferredTokens counts the function as one
                // component and lets it close an IF whose branch it ends.
                var result = HandleDeferredTokens(sb.ToString());
                _stack.Push(result);
                return null;
            }

            public FlowControl VisitFunction(UnusedType context, int functionId, IRuntimeFunction function, int numArguments)
            {
                return VisitFunction(context, functionId, numArguments);
            }

            public FlowControl VisitFlowControl(UnusedType context, FlowControl flow)
            {
                switch (flow.Op)
                {
                    case FlowControlOp.Condition:
                        _currentPos++; // Okay to count these as part of the value stack because their args came from the position before when we just popped them off the arg stack anyway.

                        // A zero false span means there is no false branch, so the IF closes after
                        // the true span with two arguments. A condition reached at position 2 with
                        // TrueSpan 2 and FalseSpan 1 records position 5 and three arguments.
                        if (flow.FalseSpan == 0)
                        {
                            _deferredIf.Push(Tuple.Create(_currentPos + flow.TrueSpan, 2));
                        }
                        else
                        {
                            _deferredIf.Push(Tuple.Create(_currentPos + flow.TrueSpan + flow.FalseSpan, 3));
                        }
                        break;

                    case FlowControlOp.Jump:
                    // A jump, or any other op, pops and re-pushes the top string only to advance
                    // the position. If a pending IF ends on this component, it is closed here.
                    default:
                        var valAsString = _stack.Pop();
                        valAsString = HandleDeferredTokens(valAsString);
                        _stack.Push(valAsString);

                        break;
                }
                return null;
            }

            public string GetResult()
            {
                // The whole formula's text is the single string left on top; Stack.Peek throws if
                // nothing was pushed.
                return _stack.Peek();
            }

            /// <summary>
            /// When IFs are pending, the new text is pushed so it can become an IF argument. Each
            /// IF ending at this position pops its strings, condition first, and pushes IF(c,t,f).
            /// The loop repeats because nested IFs can end on the same component. In the example
            /// above, B at 3, the jump at 4 and C at 5 make the fifth call fold A, B and C into
            /// IF(A,B,C).
            /// </summary>
            private string HandleDeferredTokens(string value)
            {
                _currentPos++;

                if (_deferredIf.Count > 0)
                {
                    _stack.Push(value);
                    while (_deferredIf.Count > 0 && _currentPos == _deferredIf.Peek().Item1)
                    {
                        var numArgs = _deferredIf.Pop().Item2;

                        var args = new string[numArgs];
                        for (var i = numArgs - 1; i >= 0; --i)
                        {
                            args[i] = _stack.Pop();
                        }

                        value = args.JoinWithDelimiter("IF(", ",", ")");
                        _stack.Push(value);
                    }
                    // The top string goes back to the caller, which pushes it again, so the stack
                    // keeps one entry per finished operand.
                    value = _stack.Pop();
                }

                return value;
            }

            private string ValueToString(INavigableByUniformId context, Variant value)
            {
                return ValueUnparser.UnparseFormulaConstantValue(value, _functionLibrary, context);
            }

            private string ReferenceToString(INavigableByUniformId context, IReference reference)
            {
                return ReferenceUnparser.UnparseReference(context, reference, _contextAdjuster);
            }
        }
    }
}
