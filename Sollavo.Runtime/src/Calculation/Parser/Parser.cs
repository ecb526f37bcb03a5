using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Unparser;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Parser
{
    /// <summary>
    /// Static utility class that contains extension methods for IParsingHost
    /// </summary>
    public static class Parser
    {
        private static readonly ILog Log = LogFactory.Create(LogTypes.Tech);

        /// <summary>
        /// Convert a formula into a human-readable form by replacing uniform IDs with
        /// symbolic names
        /// </summary>
        /// <param name="context">Context resolver</param>
        /// <param name="formula">Formula to unparse</param>
        /// <param name="contextAdjuster">contextAdjuster</param>
        /// <returns>Human readable formula string</returns>
        public static string Unparse(INavigableByUniformId context, IFormula formula, IUnparseContextAdjuster contextAdjuster = null)
        {
            FormulaUnparser unparser = new FormulaUnparser();

            return unparser.Unparse(context, formula, contextAdjuster);
        }


        /// <summary>
        /// Parse a formula string (text representation) and generate a calculation specification as the parser's formula component property
        /// </summary>
        /// <param name="parsingHost">The parsing host</param>
        /// <param name="context">Context resolver</param>
        /// <param name="builder">Builder to deliver formula compoenents to</param>
        /// <param name="formula">Formula string</param>
        /// <returns>True on success, false if the parse failed</returns>
        public static bool Parse(this IParsingHost parsingHost, INavigableByUniformId context, IFormulaBuilder builder, string formula)
        {
            IAstNode node = parsingHost.Parse(formula);
            if (node == null)
            {
                return false;
            }

            Parse(parsingHost, context, builder, node, true);

            return true;
        }

        /// <summary>
        /// Parse an abstract syntax tree formula representation into a calculation specification and store it as the formula
        /// component property in the asset.
        /// </summary>
        /// <param name="parsingHost">The parsing host</param>
        /// <param name="context">Context resolver</param>
        /// <param name="builder">Builder to deliver formula compoenents to</param>
        /// <param name="astTree">AST tree</param>
        /// <param name="forcePortable">If true, bias toward loose/portable uniform ids</param>
        public static void Parse(this IParsingHost parsingHost, INavigableByUniformId context, IFormulaBuilder builder, IAstNode astTree,
            bool forcePortable)
        {
            // A null tree still produces a finished formula, but one with zero components.
            if (astTree == null)
            {
                // null expressions are allowed.
                builder.Reserve(0);
                builder.Finish();
                return;
            }

            // A non-zero NodeCount is reused as the cached size from an earlier count, so the tree
            // is only counted here when nothing has been cached yet.
            int numComponents = astTree.NodeCount == 0 ? CountComponents(astTree, parsingHost.FunctionLibrary) : astTree.NodeCount;
            // Space for the components is reserved before the walk so that every component the
            // walk emits fits the count. CountComponents fills in NodeCount on each node it
            // visits.
            builder.Reserve(numComponents);
            WalkNodes(parsingHost, context, builder, astTree, forcePortable);
            builder.Finish();
        }

        /// <summary>
        /// Parse a reference into a formula object.
        /// </summary>
        /// <param name="parsingHost">The parsing host</param>
        /// <param name="context">Context resolver</param>
        /// <param name="reference">Reference string</param>
        /// <param name="forcePortable">If true, bias toward loose/portable uniform ids</param>
        /// <param name="result">Parsed reference object</param>
        /// <returns>True on success, false if the parse failed</returns>
        public static bool ParseReference(this IParsingHost parsingHost, INavigableByUniformId context, string reference,
            bool forcePortable, out IReference result)
        {
            IAstNode node = parsingHost.Parse(reference);
            if (node == null)
            {
                result = null;
                return false;
            }

            // Only text whose root node is a single reference is accepted. Text such as a function
            // call or a constant makes this return false with a null result.
            if (node.NodeType != AstNodeType.Reference)
            {
                result = null;
                return false;
            }

            result = parsingHost.CreateReference(context, node.ReferenceValue, forcePortable);
            return true;
        }


        /// <summary>
        /// Parse a formula string and generate a calculation specification as the parser's formula component property, allowing
        /// for a transformation function to be applied to the AST tree.
        /// </summary>
        /// <param name="parsingHost">The parsing host</param>
        /// <param name="context">Context resolver</param>
        /// <param name="builder">Builder to deliver formula compoenents to</param>
        /// <param name="formula">Formula string</param>
        /// <param name="transform">Function to be applied to the AST node between parsing and applying it to the asset</param>
        /// <returns>True on success, false if the parse failed</returns>
        public static bool ParseWithTransform(this IParsingHost parsingHost, INavigableByUniformId context,
            IFormulaBuilder builder, string formula, Func<string, IAstNode, IAstNode> transform)
        {
            IAstNode node = parsingHost.Parse(formula);
            if (node == null)
            {
                return false;
            }

            // The transform sees both the source text and the parsed tree. Whatever node it
            // returns is compiled in place of the parsed one.
            node = transform(formula, node);
            Parse(parsingHost, context, builder, node, true);

            return true;
        }

        private static void WalkNodes(IParsingHost parsingHost, INavigableByUniformId context, IFormulaBuilder builder,
            IAstNode astTree, bool forcePortable)
        {
            // The walk emits components in postfix order. Arguments are emitted before the
            // function that consumes them, and a flow-control step is emitted before the branch it
            // skips.
            switch (astTree.NodeType)
            {
                case AstNodeType.Constant:
                    if (astTree.ConstantValue.IsAppDefinedValue)
                    {
                        AppDefinedValue v = astTree.ConstantValue.AsAppDefinedValue;
                        // An app-defined constant with type number -100 carries its value as
                        // error-code text. It is stored as the matching error value, and unknown
                        // text throws ArgumentOutOfRangeException.
                        if (v.AppTypeNum == RuntimeAppDefinedValue.ErrorCode)
                        {
                            builder.AddConstant(ParseErrorCode(v.Value.AsString));
                            break;
                        }
                    }
                    builder.AddConstant(astTree.ConstantValue);
                    break;

                case AstNodeType.Reference:
                    builder.AddReference(parsingHost.CreateReference(context, astTree.ReferenceValue, forcePortable),
                        astTree.ReferenceValue);
                    break;

                case AstNodeType.Function:

                    // Check for special functions
                    if (ProcessSpecialFunction(astTree, parsingHost, context, builder, forcePortable))
                    {
                        break;
                    }

                    // Resolve the function
                    int? functionId = parsingHost.FunctionLibrary.GetFunctionId(astTree.FunctionName, false);
                    // A name that is not in the function library is resolved as a local name. It
                    // is called through CallLambda with the reference pushed first. For example,
                    // f(a, b) emits ref f, a, b, then CallLambda with three arguments.
                    if (functionId == null)
                    {
                        // Must be a local function or property. Make a reference of that type.
                        AstLocalNameReference astReference = new AstLocalNameReference()
                        {
                            Name = astTree.FunctionName
                        };

                        builder.AddReference(parsingHost.CreateReference(context, astReference, forcePortable), astReference);

                        // Now push the args
                        foreach (IAstNode child in astTree.Children)
                        {
                            WalkNodes(parsingHost, context, builder, child, forcePortable);
                        }

                        // Now find CallLambda
                        int? callLambdaFuncId = parsingHost.FunctionLibrary.GetFunctionId("CallLambda", true);
                        // The argument count is one more than the child count because the
                        // local-name reference counts as the first argument.
                        builder.AddFunction(callLambdaFuncId.Value, astTree.Children.Count + 1); // Always implicit
                    }
                    else
                    {
                        // Walk the parameters
                        foreach (IAstNode child in astTree.Children)
                        {
                            WalkNodes(parsingHost, context, builder, child, forcePortable);
                        }

                        // The function takes exactly as many stack arguments as there are child
                        // nodes.
                        builder.AddFunction((int)functionId, astTree.Children.Count);
                    }
                    break;

                default:
                    // Only constant, reference and function nodes can be compiled. Any other node
                    // type throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Error-code text is matched without regard to case, and both "#NAME!" and "#NAME?" give
        /// InvalidName. Text that is not recognised returns false and sets err to InvalidValue.
        /// </summary>
        public static bool ParseErrorCode(string errorCode, out CalcValueError err)
        {
            if (errorCode.EqualsIgnoreCase("#NAME!") || errorCode.EqualsIgnoreCase("#NAME?"))
            {
                err = CalcValueError.InvalidName;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#REF!"))
            {
                err = CalcValueError.InvalidReference;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#VALUE!"))
            {
                err = CalcValueError.InvalidValue;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#NULL!"))
            {
                err = CalcValueError.Null;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#DIV/0!"))
            {
                err = CalcValueError.DivideByZero;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#NUM!"))
            {
                err = CalcValueError.InvalidNumber;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#N/A"))
            {
                err = CalcValueError.NotAvailable;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#NOTIMPLEMENTED!"))
            {
                err = CalcValueError.NotImplemented;
                return true;
            }
            if (errorCode.EqualsIgnoreCase("#PARSEERROR"))
            {
                err = CalcValueError.ParseError;
                return true;
            }

            err = CalcValueError.InvalidValue;
            return false;
        }

        /// <summary>
        /// This is the throwing form of the lookup, used when the text must be a known error code.
        /// Unrecognised text raises ArgumentOutOfRangeException rather than giving a default.
        /// </summary>
        private static Variant ParseErrorCode(string errorCode)
        {
            CalcValueError outValue;
            if (ParseErrorCode(errorCode, out outValue))
            {
                return RuntimeValueProxy.Proxy.CreateValue(outValue);
            }

            throw new ArgumentOutOfRangeException("errorCode");
        }

        // AKA built-in functions that cannot be implemented in C#, such as lambdas - treated specially in the formula architecture
        private static bool ProcessSpecialFunction(IAstNode astTree, IParsingHost parsingHost, INavigableByUniformId context,
            IFormulaBuilder builder, bool forcePortable)
        {
            if (astTree.FunctionName.EqualsIgnoreCase("LAMBDA:IMPLICIT"))
            {
                return ProcessImplicitLambda(astTree, parsingHost, context, builder, forcePortable);
            }
            if (astTree.FunctionName.EqualsIgnoreCase("LAMBDA:EXPLICIT"))
            {
                return ProcessExplicitLambda(astTree, parsingHost, context, builder, forcePortable);
            }
            if (astTree.FunctionName.EqualsIgnoreCase("LAMBDA:MATCH"))
            {
                return ProcessMatchLambda(astTree, parsingHost, context, builder, forcePortable);
            }
            if (astTree.FunctionName.EqualsIgnoreCase("TYPECODE"))
            {
                return ProcessTypeCode(astTree, parsingHost, context, builder, forcePortable);
            }
            if (astTree.FunctionName.EqualsIgnoreCase("IF"))
            {
                return ProcessConditionalExpression(astTree, parsingHost, context, builder, forcePortable);
            }
            return false;
        }

        private static bool ProcessConditionalExpression(IAstNode astTree, IParsingHost parsingHost, INavigableByUniformId context,
            IFormulaBuilder builder, bool forcePortable)
        {
            // Only IF with two or three arguments is compiled as branching. Any other argument
            // count returns false, and the node is then resolved like an ordinary function.
            if (astTree.Children.Count > 3 || astTree.Children.Count < 2)
            {
                return false;
            }

            IAstNode conditionNode = astTree.Children[0];
            IAstNode trueNode = astTree.Children[1];
            IAstNode falseNode = (astTree.Children.Count > 2) ? astTree.Children[2]
                : new AstConstantNode((Variant) false); // Add a false value as else node

            WalkNodes(parsingHost, context, builder, conditionNode, forcePortable);

            // Figure out how many nodes in the "true" node so we can jump past it
            int trueNodeCount = CountComponents(trueNode, parsingHost.FunctionLibrary);
            int falseNodeCount = CountComponents(falseNode, parsingHost.FunctionLibrary);

            // The condition value is already on the stack here. This step chooses between falling
            // into the true branch and skipping past it.
            builder.AddFlowControl(new FlowControl()
            {
                Op = FlowControlOp.Condition,
                TrueSpan = trueNodeCount+1,
                FalseSpan = falseNodeCount,
            });

            WalkNodes(parsingHost, context, builder, trueNode, forcePortable);
            // After the true branch runs, this jump skips the false branch so that only one branch
            // leaves a value.
            builder.AddFlowControl(new FlowControl()
            {
                Op = FlowControlOp.Jump,
                TrueSpan = falseNodeCount,
                FalseSpan = 0,
            });

            WalkNodes(parsingHost, context, builder, falseNode, forcePortable);

            return true;
        }

        private static bool ProcessTypeCode(IAstNode astTree, IParsingHost parsingHost,
            INavigableByUniformId context, IFormulaBuilder builder, bool forcePortable)
        {
            // TYPECODE compiles to its first argument's constant value only. Its other children
            // are never walked.
            builder.AddConstant(astTree.Children[0].ConstantValue);
            return true;
        }

        private static bool ProcessMatchLambda(IAstNode astTree, IParsingHost parsingHost,
            INavigableByUniformId context, IFormulaBuilder builder, bool forcePortable)
        {
            // A match lambda has exactly one parameter, and its name is taken from the first
            // child's constant text.
            string paramName = astTree.Children[0].ConstantValue.AsString;

            string[] argNames = new[] { paramName };

            RuntimeLambda lambda = new RuntimeLambda(argNames);
            lambda.IsMatchLambda = true;

            // The parameter names are in scope only while the body is compiled. Push and pop must
            // stay paired so that later references are not resolved against this lambda.
            parsingHost.PushLambdaContext(argNames.ToList());
            // The body is compiled into the lambda's own builder, not the outer one. The outer
            // formula gets the lambda as a single constant.
            Parse(parsingHost, context, lambda.GetFormulaBuilder(), astTree.Children[1], forcePortable);
            parsingHost.PopLambdaContext();

            builder.AddConstant(RuntimeValueProxy.Proxy.CreateValue(lambda));
            return true;
        }

        private static bool ProcessExplicitLambda(IAstNode astTree, IParsingHost parsingHost,
            INavigableByUniformId context, IFormulaBuilder builder, bool forcePortable)
        {
            // The first child holds one constant node per parameter name, in declaration order.
            string[] argNames = astTree.Children[0].Children.Select(a => a.ConstantValue.AsString).ToArray();

            RuntimeLambda lambda = new RuntimeLambda(argNames);

            parsingHost.PushLambdaContext(argNames);
            Parse(parsingHost, context, lambda.GetFormulaBuilder(), astTree.Children[1], forcePortable);
            parsingHost.PopLambdaContext();

            builder.AddConstant(RuntimeValueProxy.Proxy.CreateValue(lambda));
            return true;
        }

        private static bool ProcessImplicitLambda(IAstNode astTree, IParsingHost parsingHost,
            INavigableByUniformId context, IFormulaBuilder builder, bool forcePortable)
        {
            // Implicit is always a single argument called the '_'
            string[] argNames = new[] { "_" };

            RuntimeLambda lambda = new RuntimeLambda(argNames);

            parsingHost.PushLambdaContext(argNames);
            Parse(parsingHost, context, lambda.GetFormulaBuilder(), astTree.Children[0], forcePortable);
            parsingHost.PopLambdaContext();

            builder.AddConstant(RuntimeValueProxy.Proxy.CreateValue(lambda));
            return true;
        }

        /// <summary>
        /// The count is one for the node itself plus whatever its children emit, and one more for
        /// the reference that a call of a name outside the function library pushes first. Each
        /// counted node stores the result in NodeCount, which serves as a cache for later calls.
        /// </summary>
        private static int CountComponents(IAstNode node, IFunctionLibrary functionLibrary)
        {
            int numNodes = 1;
            switch (node.NodeType)
            {
                case AstNodeType.Constant:
                case AstNodeType.Reference:
                    break;
                case AstNodeType.Function:
                    if (!CountSpecialFunction(node, functionLibrary, ref numNodes))
                    {
                        numNodes += node.Children.Sum(child => CountComponents(child, functionLibrary));
                        if (functionLibrary.GetFunctionId(node.FunctionName, false) == null)
                        {
                            numNodes++; // Local name reference before the CallLambda
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            node.NodeCount = numNodes;
            return numNodes;
        }

        private static bool CountSpecialFunction(IAstNode node, IFunctionLibrary functionLibrary, ref int numNodes)
        {
            if (node.FunctionName.EqualsIgnoreCase("IF"))
            {
                // Conditional - add one for the jump
                numNodes += node.Children.Sum(child => CountComponents(child, functionLibrary)) + 1;
                if (node.Children.Count == 2)
                {
                    numNodes++; // Implicit false constant
                }
                node.NodeCount = numNodes;
                return true;
            }
            if (node.FunctionName.EqualsIgnoreCase("LAMBDA:IMPLICIT") ||
                node.FunctionName.EqualsIgnoreCase("LAMBDA:EXPLICIT") ||
                node.FunctionName.EqualsIgnoreCase("LAMBDA:MATCH"))
            {
                // A lambda's body goes into its own builder. Only the lambda constant counts
                // toward the outer formula, so the children are not summed.
                numNodes = 1; // Runtime lambda constant only
                node.NodeCount = numNodes;
                return true;
            }
            if (node.FunctionName.EqualsIgnoreCase("TYPECODE"))
            {
                // Only the first argument's constant is emitted, so the children are not summed.
                node.NodeCount = numNodes;
                return true;
            }

            return false;
        }
    }
}
