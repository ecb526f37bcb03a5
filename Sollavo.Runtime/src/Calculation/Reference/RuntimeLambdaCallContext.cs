/*
 * Serves as the function context while a lambda body is evaluated. It takes its navigation and
 * identity from the enclosing context and forwards most runtime services to it. It also acts as
 * its own reference resolver, so references to lambda arguments resolve to the values passed in.
 * Arguments are matched by name case-insensitively and the first match wins. If no argument with
 * that name has a non-null value, the request falls through to the inner context's resolver.
 * Elementwise array evaluation is reported as off and the prior formula value as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using System.Windows;

namespace Sollavo.Runtime.Calculation.Reference
{
    public sealed class RuntimeLambdaCallContext :
        INavigableByUniformId,
        IRuntimeFunctionContext,
        IReferenceValueResolver
    {
        private readonly IRuntimeFunctionContext _innerContext;
        /// <summary>
        /// Scanned with FirstOrDefault on every lookup, so a later duplicate name is never seen. A
        /// name that is not found yields a default pair whose Value is null.
        /// </summary>
        private readonly IEnumerable<KeyValuePair<string, Variant>> _arguments;

        public RuntimeLambdaCallContext(
            IRuntimeFunctionContext innerContext,
            IEnumerable<KeyValuePair<string, Variant>> arguments
        )
        {
            _innerContext = innerContext;
            _arguments = arguments;
        }

        #region INavigableByUniformId Members

        /// <summary>
        /// Parent, children and uniform id all come from the inner context's function context, so
        /// the lambda sits at the same place in the uniform-id tree as the calling function.
        /// </summary>
        INavigableByUniformId INavigableByUniformId.ParentNavigator
        {
            get
            {
                return _innerContext.FunctionContext.ParentNavigator;
            }
        }

        IHasUniformId INavigableByUniformId.GetChild(IUniformIdSegment segment)
        {
            return _innerContext.FunctionContext.GetChild(segment);
        }

        #endregion

        #region IHasUniformId Members

        IUniformId IHasUniformId.UniformId
        {
            get { return _innerContext.FunctionContext.UniformId; }
        }

        #endregion

        #region ICanResolveReferences Members

        /// <summary>
        /// Returning this sends resolution through the argument-aware methods below instead of
        /// straight to the inner resolver.
        /// </summary>
        IReferenceValueResolver ICanResolveReferences.ReferenceResolver
        {
            get { return this; }
        }

        #endregion

        #region IRuntimeValueContext Members

        /// <summary>
        /// Returning this keeps function code that navigates from here inside this wrapper, so
        /// argument references still resolve.
        /// </summary>
        INavigableByUniformId IRuntimeValueContext.FunctionContext
        {
            get { return this; }
        }

        #endregion

        #region IRuntimeFunctionContext Members

        Variant IRuntimeFunctionContext.PriorFormulaValue
        {
            // Always empty, whatever the inner context holds.
            get { return Variant.Empty; }
        }

        /// <summary>
        /// Always false here, independent of the inner context.
        /// </summary>
        public Boolean InElementwiseArrayEvaluation { get { return false; } }

        /// <summary>
        /// Macro mode and the no-link flag come from the inner context, so a lambda behaves like
        /// its caller in these respects.
        /// </summary>
        public Boolean InMacroEvaluation { get { return _innerContext.InMacroEvaluation; } }

        public MatrixPos ElementwiseArrayPosition { get { throw new NotImplementedException(); } }

        public MatrixRange ElementwiseArrayRange { get { throw new NotImplementedException(); } }

        public Boolean IsFormNoLink { get { return _innerContext.IsFormNoLink; } }

        public string GetFunctionName(Int32 functionId)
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

        #region GenFeedbackStmt

        public bool AddFeedback(INavigableByUniformId context, string feedbackName, Variant value)
        {
            return (_innerContext.AddFeedback(context, feedbackName, value));
        }

        #endregion GenFeedbackStmt

        public void AddMacroCommitAction(Action action)
        {
            throw new NotImplementedException();
        }

        #region IReferenceValueResolver Members

        bool IReferenceValueResolver.TryResolveToValue(IReference reference, out Variant result)
        {
            // Only simple references on the argument axis are checked against the arguments. The
            // segment value is turned to text, so a segment "x" matches an argument named "X".
            if (reference.ReferenceType == ReferenceType.Simple &&
                reference.ReferenceUniformId.Segment.Axis == UniformId.ArgumentUniformIdAxis)
            {
                var argName = reference.ReferenceUniformId.Segment.Value.ToString();
                result = _arguments.FirstOrDefault(k => k.Key.Equals(argName, StringComparison.OrdinalIgnoreCase)).Value;

                // Null means no matching argument. In that case the out value is overwritten by
                // the inner resolver's answer below.
                if (result != null)
                {
                    // An argument value may itself be a reference, so it is resolved fully through
                    // the inner context before being returned.
                    result = _innerContext.DeepResolveToValue(result);
                    return (true);
                }
            }

            return (_innerContext.ReferenceResolver.TryResolveToValue(reference, out result));
        }

        bool IReferenceValueResolver.TryResolveToEnumerable(IReference reference, out IEnumerable<Variant> result)
        {
            if (reference.ReferenceType == ReferenceType.Simple &&
                reference.ReferenceUniformId.Segment.Axis == UniformId.ArgumentUniformIdAxis)
            {
                var argName = reference.ReferenceUniformId.Segment.Value.ToString();
                var value = _arguments.FirstOrDefault(k => k.Key.Equals(argName, StringComparison.OrdinalIgnoreCase)).Value;

                // Once a matching argument is found, a failed enumeration returns false at once;
                // the inner resolver is not consulted.
                if (value != null)
                {
                    Result<IEnumerable<Variant>> valueResult = _innerContext.ResolveToEnumerable(value);
                    if (valueResult.IsSuccess)
                    {
                        result = valueResult.Value;
                        return (true);
                    }
                    else
                    {
                        result = null;
                        return (false);
                    }
                }
            }

            return (_innerContext.ReferenceResolver.TryResolveToEnumerable(reference, out result));
        }

        public bool TryResolveToEnumerable(IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result)
        {
            throw new NotImplementedException();
        }

        bool IReferenceValueResolver.TryResolveToMatrix(IReference reference, out IMatrix<Variant> result)
        {
            if (reference.ReferenceType == ReferenceType.Simple &&
                reference.ReferenceUniformId.Segment.Axis == UniformId.ArgumentUniformIdAxis)
            {
                var argName = reference.ReferenceUniformId.Segment.Value.ToString();
                var value = _arguments.FirstOrDefault(k => k.Key.Equals(argName, StringComparison.OrdinalIgnoreCase)).Value;

                if (value != null)
                {
                    Boolean singleCell = false;
                    // ResolveToMatrix sets singleCell when the argument is a single cell. The
                    // method then returns false even though result was assigned.
                    result = _innerContext.ResolveToMatrix(value, ref singleCell);
                    return (!singleCell);
                }
            }

            return (_innerContext.ReferenceResolver.TryResolveToMatrix(reference, out result));
        }

        bool IReferenceValueResolver.TryResolveToCellData(IReference reference, out ICellData slot)
        {
            if ((reference.ReferenceType == ReferenceType.Simple) &&
                (reference.ReferenceUniformId.Segment.Axis == UniformId.ArgumentUniformIdAxis))
            {
                var argName = reference.ReferenceUniformId.Segment.Value.ToString();
                // A matching argument is never passed on to the inner resolver for cell data.
                if (_arguments.FirstOrDefault(k => k.Key.Equals(argName, StringComparison.OrdinalIgnoreCase)).Value != null)
                {
                    throw new NotImplementedException();
                }
            }
            
            return (_innerContext.ReferenceResolver.TryResolveToCellData(reference, out slot));
        }

        bool IReferenceValueResolver.TryResolveToCellUniformId(IReference reference, out IUniformId result,
            bool resolveMatrixRangeToFirstCell)
        {
            // Argument names are not checked here, so every request goes to the inner resolver.
            return (_innerContext.ReferenceResolver.TryResolveToCellUniformId(reference, out result, resolveMatrixRangeToFirstCell));
        }

        #endregion

        #region ICanAddIndirectReference Members

        /// <summary>
        /// Indirect references and precedents are recorded by the inner context, so dependency
        /// tracking follows the calling formula rather than the lambda.
        /// </summary>
        public void AddIndirectReference(IReference reference)
        {
            _innerContext.AddIndirectReference(reference);
        }

        #endregion

        #region ICanParseReference Members

        public IReference ParseReference(string referenceString, bool useR1C1Style)
        {
            return (_innerContext.ParseReference(referenceString, useR1C1Style));
        }

        #endregion

        public MessageBoxResult ShowMessageBox(string title, string caption, MessageBoxButton button, MessageBoxImage img)
        {
            return (_innerContext.ShowMessageBox(title, caption, button, img));
        }

        public bool RequestApplicationData(ApplicationDataRequest args)
        {
            return (_innerContext.RequestApplicationData(args));
        }

        public void AddIndirectPrecendent(IHasCalculationNode hasCalculationNode)
        {
            _innerContext.AddIndirectPrecendent(hasCalculationNode);
        }

        public Runtime.External.IExternFuncProvider GetExternFuncProvider(string moduleName, string callingStyle)
        {
            return _innerContext.GetExternFuncProvider(moduleName, callingStyle);
        }

        /// <summary>
        /// Dirty and always-calculate flags apply to the inner context, since a lambda has no
        /// calculation state of its own here.
        /// </summary>
        public void SetDirty()
        {
            _innerContext.SetDirty();
        }

        public void SetAlwaysCalculate()
        {
            _innerContext.SetAlwaysCalculate();
        }

        public Int32 GetViewActiveRecord()
        {
            return _innerContext.GetViewActiveRecord();
        }

        public IRuntimeEventTracker EventTracker
        {
            get { return (_innerContext.EventTracker); }
        }

        #endregion IRuntimeFunctionContext Members
    }

}
