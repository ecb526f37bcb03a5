/*
 * Wraps another runtime function context and passes most members straight through to it, but
 * reports elementwise array evaluation itself. InElementwiseArrayEvaluation is always true, and
 * the array range and current position come from this object rather than from the inner context.
 * The range is fixed when the object is built. The position is a single mutable field, so the
 * caller sets it with SetCurrentPos before each element is evaluated.
 */
using System;
using System.Windows;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.External;
using Sollavo.Runtime.UniformIds;


namespace Sollavo.Runtime.Calculation.Values
{
	public class ElementwiseCurryContext : IRuntimeFunctionContext
	{
		/// <summary>
		/// Receives every forwarded call. Services such as references, macros, feedback and dirty
		/// marking therefore reach the outer context unchanged.
		/// </summary>
		private readonly IRuntimeFunctionContext _innerContext;
		/// <summary>
		/// The whole array area being evaluated, returned as-is by ElementwiseArrayRange.
		/// </summary>
		private readonly MatrixRange             _range;
		/// <summary>
		/// Holds default(MatrixPos) until SetCurrentPos is first called. Evaluations that share one
		/// instance see whichever position was set last.
		/// </summary>
		private          MatrixPos               _currentPos;

		public ElementwiseCurryContext(IRuntimeFunctionContext innerContext, MatrixRange range)
		{
			_innerContext = innerContext;
			_range = range;
		}

		/// <summary>
		/// Call before evaluating each element so that ElementwiseArrayPosition reports that
		/// element.
		/// </summary>
		public void SetCurrentPos(MatrixPos currentPos)
		{
			_currentPos = currentPos;
		}

		public IReferenceValueResolver ReferenceResolver => _innerContext.ReferenceResolver;

		public INavigableByUniformId FunctionContext => _innerContext.FunctionContext;

		public Variant PriorFormulaValue => _innerContext.PriorFormulaValue;

		/// <summary>
		/// Fixed to true whatever the inner context reports, because this wrapper exists only for
		/// per-element evaluation.
		/// </summary>
		public bool InElementwiseArrayEvaluation => true;

		public bool InMacroEvaluation => _innerContext.InMacroEvaluation;

		public MatrixPos ElementwiseArrayPosition => _currentPos;

		public MatrixRange ElementwiseArrayRange => _range;

		public bool IsFormNoLink => _innerContext.IsFormNoLink;

		public string GetFunctionName(int functionId)
		{
			return _innerContext.GetFunctionName(functionId);
		}

		public void FireMacro(IMacroCallContext macroCallContext)
		{
			_innerContext.FireMacro(macroCallContext);
		}

		public void FireGenevent(string eventName, IUniformId functionContext, Variant arg1Value, Variant arg2Value, Variant arg3Value)
		{
			_innerContext.FireGenevent(eventName, functionContext, arg1Value, arg2Value, arg3Value);
		}

		public bool AddFeedback(INavigableByUniformId context, string feedbackName, Variant value)
		{
			return _innerContext.AddFeedback(context, feedbackName, value);
		}

		public void AddMacroCommitAction(Action action)
		{
			throw new NotImplementedException();
		}

		public void AddIndirectReference(IReference reference)
		{
			_innerContext.AddIndirectReference(reference);
		}

		public IReference ParseReference(string referenceString, bool useR1C1Style)
		{
			return _innerContext.ParseReference(referenceString, useR1C1Style);
		}

		public MessageBoxResult ShowMessageBox(string title, string caption, MessageBoxButton button, MessageBoxImage img)
		{
			return _innerContext.ShowMessageBox(title, caption, button, img);
		}

		public bool RequestApplicationData(ApplicationDataRequest args)
		{
			return _innerContext.RequestApplicationData(args);
		}

		public void AddIndirectPrecendent(IHasCalculationNode hasCalculationNode)
		{
			_innerContext.AddIndirectPrecendent(hasCalculationNode);
		}

		public IExternFuncProvider GetExternFuncProvider(string moduleName, string callingStyle)
		{
			return _innerContext.GetExternFuncProvider(moduleName, callingStyle);
		}

		public void SetDirty()
		{
			_innerContext.SetDirty();
		}

		public void SetAlwaysCalculate()
		{
			_innerContext.SetAlwaysCalculate();
		}

		public int GetViewActiveRecord()
		{
			return _innerContext.GetViewActiveRecord();
		}

		public IRuntimeEventTracker EventTracker => _innerContext.EventTracker;
	}
}
