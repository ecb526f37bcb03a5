/*
 * Evaluates compiled formulas with a value stack. The formula drives FormulaEvaluator through its
 * visit methods: values and references are pushed, functions read their arguments from the top of
 * the stack and replace them with one result, and flow-control components pop a condition and
 * report which branch to take. Evaluate stores the element context, prior value and calculation
 * node in fields for the length of one call. The context members (PriorFormulaValue, SetDirty,
 * AddIndirectReference and others) read those fields while functions run. MacroFormulaEvaluator
 * differs only in reporting macro evaluation. StackBasedFormulaVisitor is a generic version that
 * keeps the stack and delegates the mapping of each component to a separate visitor with context.
 */
using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.External;
using Sollavo.Runtime.UniformIds;
using System.Windows;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    /// <summary>
    /// FormulaEvaluator evaluates a compiled formula by visiting all the elements of the formula:
    /// 
    /// - It visits the components in postorder, pushing and popping the values on to the evaluation stack.
    /// - Flow control visits handle conditional evaluation.
    /// </summary>
    public class FormulaEvaluator : IFormulaEvaluator, IFormulaVisitor<IRuntimeFunctionContext>, IRuntimeFunctionContext, IRuntimeValueContext, ICanResolveReferences, IHasRuntimeEventTracker
    {

        private readonly Sollavo.Runtime.Calculation.FunctionSupport.IFunctionLibrary _functionLibrary;
        private readonly IRecalcEventContext _recalcEventContext;
        private readonly IReferenceValueResolver _referenceValueResolver;
        /// <summary>
        /// Operand stack for the formula being evaluated. Evaluate takes its result from the top,
        /// and it is emptied after a FormulaEvaluationException.
        /// </summary>
        private readonly FormulaEvaluationStack<Variant> _valueStack = new FormulaEvaluationStack<Variant>();
        /// <summary>
        /// Per-evaluator cache of external function providers, keyed by module name and filled by
        /// CreateExternFuncProvider on first request.
        /// </summary>
        private readonly IItemProvider<string, IExternFuncProvider> _funcProviders = new DictionaryItemProvider<string, IExternFuncProvider>(CreateExternFuncProvider);
        /// <summary>
        /// Classifies a resolved condition value as array, error, true or false for the
        /// flow-control methods.
        /// </summary>
        private readonly IRuntimeValueVisitor<IRuntimeFunctionContext, ConditionResult> _conditionVisitor ;
        /// <summary>
        /// _elementContext, _priorValue and _currentNode describe the current Evaluate call. They
        /// are overwritten by every call and read by the context members below.
        /// </summary>
        private INavigableByUniformId _elementContext;
        private Variant _priorValue;
        private CalculationNode _currentNode;

        private static IExternFuncProvider CreateExternFuncProvider(string providerId)
        {
            // Returns null when no factory is registered for the provider id.
            IExternalFuncProviderFactory factory = ExternalFunctionProviderFactoryRegistry.GetFactory(providerId);
            if (factory != null)
            {
                return factory.Create();
            }
            return null;
        }

        public FormulaEvaluator(IRecalcEventContext recalcEventContext, IReferenceValueResolver referenceValueResolver, IFunctionLibrary functionLibrary)
        {
            _recalcEventContext = recalcEventContext;
            _referenceValueResolver = referenceValueResolver;
            _functionLibrary = functionLibrary;
            _conditionVisitor = new ConditionVisitor();
        }

        /// <summary>
        /// Runs the formula's visits against this evaluator and takes the top of the stack as the
        /// new value. If nothing was pushed, the prior value is returned along with
        /// NoValueReturned.
        /// </summary>
        public FormulaEvaluationResult Evaluate(Sollavo.Runtime.UniformIds.INavigableByUniformId elementContext, IFormula formula, Variant priorValue, CalculationNode currentNode, out Variant newValue)
        {
            _currentNode = currentNode;
            _priorValue = priorValue;
            _elementContext = elementContext;
            try
            {
                formula.Accept(this, this);
                if (_valueStack.Empty)
                {
                    newValue = _priorValue;
                    return FormulaEvaluationResult.NoValueReturned;
                }
                newValue = _valueStack.Pop();
                return FormulaEvaluationResult.ValueUncompared;
            }
            catch (FormulaEvaluationException)
            {
                // The stack is drained so that the next Evaluate call does not see leftover
                // operands from the failed one.
                while (!_valueStack.Empty)
                {
                    _valueStack.Pop();
                }
                newValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
                return FormulaEvaluationResult.ValueUncompared;
            }
        }
        
        /// <summary>
        /// ProcessValue, ProcessReference and ProcessFunction produce the value for one component
        /// and leave the evaluator's own stack untouched.
        /// </summary>
        public Variant ProcessValue(IRuntimeFunctionContext context, Variant value)
        {
            return value;
        }

        public Variant ProcessReference(IRuntimeFunctionContext context, IReference reference)
        {
            return RuntimeValueProxy.Proxy.CreateValue(reference);
        }

        public Variant ProcessFunction(IRuntimeFunctionContext context, int functionId, IRuntimeFunction function, FunctionArguments<Variant> arguments)
        {
            return function.Call(context, arguments);
        }

        /// <summary>
        /// Works like VisitFlowControl, but the condition comes in as a parameter and the resolved
        /// condition is returned rather than pushed. A jump leaves flow unchanged and yields Empty.
        /// </summary>
        public Variant VisitControl(IRuntimeFunctionContext context, Variant condition, ref FlowControl flow)
        {
            if (flow.Op == FlowControlOp.Jump)
            {
                return RuntimeValueProxy.Empty;
            }
            // The condition is fully resolved to a value before classification, so a reference
            // condition is judged by the value it points to.
            Variant resolved = Reference.DeepResolveToValueVisitor.Resolve(context, condition);
            ConditionResult conditionResult = resolved.Accept(context, _conditionVisitor);
            // The checks run in order: array, then error, then true, with false as the fallback.
            // The true and false spans are copied into each new FlowControl.
            if (conditionResult.IsArray)
            {
                flow = new FlowControl
                {
                    Op = FlowControlOp.ArrayCondition,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
                return resolved;
            }
            if (conditionResult.GotError)
            {
                flow = new FlowControl
                {
                    Op = FlowControlOp.GotError,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
                return resolved;
            }
            if (conditionResult.Value)
            {
                flow = new FlowControl
                {
                    Op = FlowControlOp.GotTrue,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
                return resolved;
            }
            flow = new FlowControl
            {
                Op = FlowControlOp.GotFalse,
                TrueSpan = flow.TrueSpan,
                FalseSpan = flow.FalseSpan
            };
            return resolved;
        }

        IReferenceValueResolver ICanResolveReferences.ReferenceResolver
        {
            get { return _referenceValueResolver; }
        }

        INavigableByUniformId IRuntimeValueContext.FunctionContext
        {
            get { return _elementContext; }
        }

        Variant IRuntimeFunctionContext.PriorFormulaValue
        {
            get { return _priorValue; }
        }

        /// <summary>
        /// Output of the condition visitor. All flags default to false, and Error is read only when
        /// GotError is set.
        /// </summary>
        public class ConditionResult
        {

            public bool Value = false;
            public bool GotError = false;
            public bool IsArray = false;
            public CalcValueError Error;

        }

        public bool InElementwiseArrayEvaluation
        {
            get { return false; }
        }

        /// <summary>
        /// Not in an elementwise evaluation, so there is no element: the invalid cell and range.
        /// </summary>
        public MatrixPos ElementwiseArrayPosition
        {
            get { return MatrixPos.InvalidCell; }
        }

        public MatrixRange ElementwiseArrayRange
        {
            get { return MatrixRange.InvalidRange; }
        }

        public virtual bool InMacroEvaluation
        {
            get { return false; }
        }

        public bool IsFormNoLink
        {
            get { return false; }
        }

        public string GetFunctionName(int functionId)
        {
            // Falls back to a placeholder name when the evaluator was built without a function
            // library.
            return _functionLibrary != null ? _functionLibrary.GetFunctionName(functionId, false) : "<FunctionLibraryNotAvailable>";
        }

        public void FireMacro(IMacroCallContext macroCallContext)
        {
            _recalcEventContext.PostMacro(macroCallContext);
        }

        public void AddMacroCommitAction(Action action)
        {
            _recalcEventContext.PostMacroCommitAction(action);
        }

        public void FireGenevent(string eventName, IUniformId functionContext, Variant arg1Value, Variant arg2Value, Variant arg3Value)
        {
            _recalcEventContext.PostGenevent(eventName, functionContext, arg1Value, arg2Value, arg3Value);
        }

        /// <summary>
        /// Returns false when there is no recalc event context. Otherwise the context decides.
        /// </summary>
        public bool AddFeedback(INavigableByUniformId context, string feedbackName, Variant value)
        {
            if (_recalcEventContext == null)
            {
                return false;
            }
            return _recalcEventContext.AddFeedback(context, feedbackName, value);
        }

        public void AddIndirectReference(IReference reference)
        {
            _recalcEventContext.AddIndirectReference(_elementContext, reference);
        }
        public IReference ParseReference(string referenceString, bool useR1C1Style)
        {
            return _recalcEventContext.ParseReference(_elementContext, referenceString, useR1C1Style);
        }
        public MessageBoxResult ShowMessageBox(string title, string caption, MessageBoxButton button, MessageBoxImage img)
        {
            return _recalcEventContext.ShowMessageBox(title, caption, button, img);
        }
        public bool RequestApplicationData(ApplicationDataRequest args)
        {
            return _recalcEventContext.RequestApplicationData(args);
        }
        public void AddIndirectPrecendent(IHasCalculationNode hasCalculationNode)
        {
            _recalcEventContext.AddIndirectPrecendent(_elementContext, hasCalculationNode);
        }

        public IExternFuncProvider GetExternFuncProvider(string moduleName, string callingStyle)
        {
            bool created;
            // Providers are cached and looked up by module name alone. The created flag is
            // discarded.
            return _funcProviders.GetOrCreateItem(moduleName, out created);
        }

        public void SetDirty()
        {
            // SetDirty and SetAlwaysCalculate do nothing when Evaluate was given no calculation
            // node.
            if (_currentNode != null)
            {
                // The node is marked dirty with formulaChanged set to false.
                _currentNode.SetDirty(formulaChanged: false);
            }
        }

        public void SetAlwaysCalculate()
        {
            if (_currentNode == null)
            {
                return;
            }
            _currentNode.IsAlwaysCalculated = true;
        }

        public int GetViewActiveRecord()
        {
            return _recalcEventContext.GetViewActiveRecord();
        }

        public void VisitFormula(IRuntimeFunctionContext context, int numComponents)
        {
            // Do nothing
        }

        /// <summary>
        /// Values and references are pushed for later functions or for the final result. No flow
        /// control is returned.
        /// </summary>
        public FlowControl VisitValue(IRuntimeFunctionContext context, Variant value)
        {
            _valueStack.Push(value);
            return null;
        }

        public FlowControl VisitReference(IRuntimeFunctionContext context, IReference reference)
        {
            // The reference is wrapped as a value but not resolved here.
            var value = RuntimeValueProxy.Proxy.CreateValue(reference);
            _valueStack.Push(value);
            return null;
        }

        /// <summary>
        /// A component that carries only the function id: the function is looked up in the
        /// library first.
        /// </summary>
        public FlowControl VisitFunction(IRuntimeFunctionContext context, int functionId, int numArguments)
        {
            // The library lookup is called with true as its second argument, and its result is
            // passed to the overload below.
            return VisitFunction(context, functionId, _functionLibrary.Lookup(functionId, true), numArguments);
        }

        /// <summary>
        /// Arguments are read in place and only popped after the call succeeds. If the call throws
        /// and is not trapped, the arguments are popped and an invalid-value error is pushed.
        /// </summary>
        public FlowControl VisitFunction(IRuntimeFunctionContext context, int functionId, IRuntimeFunction function, int numArguments)
        {
            try
            {
                FunctionArguments<Variant> argument = _valueStack.AsArguments(numArguments);
                Variant result = function.Call(context, argument);
                
                _valueStack.PopMultiple(numArguments);
                _valueStack.Push(result);
            }
            catch (Exception e)
            {
                // The failure is recorded against the current element's id, with the function name
                // and exception message.
                string functionName = context.GetFunctionName(functionId);
                string message = string.Format("Function:{0} Message:{1}", functionName, e.Message);
                RuntimeEventTrackerExtensions.RecordErrorEvent(EventTracker, context.FunctionContext.UniformId, message);
                if (RuntimeDevModePreferences.TrapFunctionExceptions)
                {
                    // The wrapped exception propagates to Evaluate, which clears the stack and
                    // returns the invalid-value error as the whole formula's result.
                    throw new FormulaEvaluationException(message, e);
                }
                else
                {
                    string exceptionString = context.FunctionContext.UniformId.ToCanonicalString();
                    // Untrapped, the error takes the result's place, so the stack depth matches a
                    // successful call.
                    _valueStack.PopMultiple(numArguments);
                    _valueStack.Push(RuntimeValueProxy.RuntimeErrorInvalidValue);
                }
            }
            return null;
        }

        public FlowControl VisitFlowControl(IRuntimeFunctionContext context, FlowControl flow)
        {
            // A jump is returned unchanged and consumes no condition from the stack.
            if (flow.Op == FlowControlOp.Jump)
            {
                return flow;
            }
            Variant condition = _valueStack.Pop();
            Variant resolved = Reference.DeepResolveToValueVisitor.Resolve(context, condition);
            ConditionResult conditionResult = resolved.Accept(context, _conditionVisitor);
            if (conditionResult.IsArray)
            {
                // The array condition goes back on the stack, where it stays below the two branch
                // values that ProcessArrayIf later pops.
                _valueStack.Push(resolved);
                flow = new FlowControl
                {
                    Op = FlowControlOp.ArrayCondition,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
            }
            else if (conditionResult.GotError)
            {
                // The error pushed is rebuilt from the classified error code, not the resolved
                // value. True and false push nothing.
                _valueStack.Push(RuntimeValueProxy.Create(conditionResult.Error));
                flow = new FlowControl
                {
                    Op = FlowControlOp.GotError,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
            }
            else if (conditionResult.Value)
            {
                flow = new FlowControl
                {
                    Op = FlowControlOp.GotTrue,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
            }
            else
            {
                flow = new FlowControl
                {
                    Op = FlowControlOp.GotFalse,
                    TrueSpan = flow.TrueSpan,
                    FalseSpan = flow.FalseSpan
                };
            }
            return flow;
        }

        /// <summary>
        /// Combines an array condition with both branch results into an elementwise IF. The stack
        /// must hold the condition, the true value and the false value, with the false value on
        /// top. They are popped in reverse order, and one lazily built array value replaces them.
        /// </summary>
        public void ProcessArrayIf()
        {
            var falseValue = this._valueStack.Pop();
            var trueValue = this._valueStack.Pop();
            var conditionValue = this._valueStack.Pop();

            // The condition must hold an IValueArray. This evaluator is passed along as the
            // context for per-element evaluation.
            ArrayElementwiseIf ifArray = new ArrayElementwiseIf(conditionValue.ActualValue<IValueArray>(), this, trueValue, falseValue);
            this._valueStack.Push(RuntimeValueProxy.Proxy.CreateValue(ifArray));
        }

        public IRuntimeEventTracker EventTracker
        {
            get
            {
                if (_recalcEventContext != null)
                {
                    return _recalcEventContext.EventTracker;
                }
                // Without a recalc event context, a do-nothing tracker is returned, so callers
                // never get null.
                return NullEventTracker.Default;
            }
        }
    }

    public class MacroFormulaEvaluator : FormulaEvaluator
    {
        
        /// <summary>
        /// Only InMacroEvaluation differs from the base evaluator. The eventTracker argument is not
        /// stored.
        /// </summary>
        public MacroFormulaEvaluator(IRecalcEventContext recalcEventContext, IReferenceValueResolver referenceValueResolver, IFunctionLibrary functionLibrary, IRuntimeEventTracker eventTracker)
                :base(recalcEventContext, referenceValueResolver, functionLibrary)
        {
        }

        public override bool InMacroEvaluation
        {
            get { return true; }
        }
    }

    /// <summary>
    /// This visitor pushes a node onto a stack for every formula component, using values from the provided
    /// visitor to do the mapping
    /// Note that the context and components for this visitor are the same as for the value context and components.
    /// The result type for this visitor is whatever StackItemType is.
    /// </summary>
    /// <typeparam name="TVisitorContext">Type of the visitor context</typeparam>
    /// <typeparam name="TValue">Type of the value object</typeparam>
    /// <typeparam name="TStackItem">Type of the item pushed onto the evaluation stack</typeparam>
    public class StackBasedFormulaVisitor<TVisitorContext, TValue, TStackItem> : IFormulaVisitor<TVisitorContext>
        where TValue : class
        where TStackItem : class
    {
        private readonly IFormulaEvaluationStack<TStackItem> _stack;
        private readonly IStackFormulaVisitorWithContext<TVisitorContext, TStackItem> _visitorWithContext;

        public StackBasedFormulaVisitor(IFormulaEvaluationStack<TStackItem> stack, IStackFormulaVisitorWithContext<TVisitorContext, TStackItem> visitorWithContext)
        {
            _stack = stack;
            _visitorWithContext = visitorWithContext;
        }

        public void VisitFormula(TVisitorContext context, int numComponents)
        {
        }

        public FlowControl VisitValue(TVisitorContext context, Variant value)
        {
            _stack.Push(_visitorWithContext.ProcessValue(context, value));
            return null;
        }

        public FlowControl VisitReference(TVisitorContext context, IReference reference)
        {
            _stack.Push(_visitorWithContext.ProcessReference(context, reference));
            return null;
        }

        /// <summary>
        /// No library is at hand here, so the function is left to the visitor with context to
        /// look up (it receives null).
        /// </summary>
        public FlowControl VisitFunction(TVisitorContext context, int functionId, int numArguments)
        {
            return VisitFunction(context, functionId, null, numArguments);
        }

        public FlowControl VisitFunction(TVisitorContext context, int functionId, IRuntimeFunction function, int numArguments)
        {
            // Like FormulaEvaluator, the arguments are read in place and popped only after
            // ProcessFunction returns, and its one result replaces them.
            FunctionArguments<TStackItem> arguments = _stack.AsArguments(numArguments);
            TStackItem result = _visitorWithContext.ProcessFunction(context, functionId, function, arguments);
            _stack.PopMultiple(numArguments);
            _stack.Push(result);
            return null;
        }

        public FlowControl VisitFlowControl(TVisitorContext context, FlowControl flow)
        {
            // A condition op pops the condition and passes it on. Any other op passes a default
            // (null) value.
            TStackItem value = default(TStackItem);
            if (flow.Op == FlowControlOp.Condition)
            {
                TStackItem conditionValue = _stack.Pop();
                value = _visitorWithContext.VisitControl(context, conditionValue, ref flow);
            }
            else
            {
                value = _visitorWithContext.VisitControl(context, value, ref flow);
            }
            // After VisitControl, an array condition or an error pushes the returned value back.
            // Every other listed op leaves the stack as it is, and an op outside the list throws
            // ArgumentOutOfRangeException.
            switch (flow.Op)
            {
                case FlowControlOp.ArrayCondition:
                case FlowControlOp.GotError:
                {
                    _stack.Push(value);
                    return flow;
                }
                case FlowControlOp.Condition:
                case FlowControlOp.Jump:
                case FlowControlOp.GotTrue:
                case FlowControlOp.GotFalse:
                case FlowControlOp.Ignore:
                {
                    return flow;
                }
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Visits a formula with the prepared visitor.
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="formula">Formula to visit</param>
        /// <param name="visitorWithContext">Visitor</param>
        /// <returns>Result Item</returns>
        public static TStackItem Visit(TVisitorContext context, IFormula formula, IStackFormulaVisitorWithContext<TVisitorContext, TStackItem> visitorWithContext)
        {
            // Each call uses a fresh stack and visitor, and the formula's result is the item
            // popped from the top once all components have been visited.
            FormulaEvaluationStack<TStackItem> stack = new FormulaEvaluationStack<TStackItem>();
            StackBasedFormulaVisitor<TVisitorContext, TValue, TStackItem> visitor = new StackBasedFormulaVisitor<TVisitorContext, TValue, TStackItem>(stack, visitorWithContext);
            formula.Accept(context, visitor);
            return stack.Pop();
        }
    }
}
