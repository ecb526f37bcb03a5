/*
 * Implements two-operand dispatch on runtime values in two stages. The first operand's Accept is
 * given this object as the visitor and the second operand as the state. The matching Visit method
 * then calls the second operand's Accept, passing the first operand's unwrapped value as state
 * along with the field visitor chosen by the first operand's type, so that field visitor sees both
 * concrete types. Every field starts as a visitor that returns the constructor's default, so a
 * subclass replaces only the fields for the type pairs it handles.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Intended to be a base class for IRuntimeValueVisitorWithState, where the state is actually another visitor,
    /// which will perform a switch based on the runtime type of the second value.
    /// 
    /// A common implementation would be to process comparisons, where the context is the left
    /// operand and the state is the right operand, both of which may be any runtime type.
    /// 
    /// All of the default visitors return an overload's default return value.
    /// 
    /// Like the <see cref="FixedReturnVisitorWithState{TContext,TResult}"/>, every method returns the same
    /// value, but also allows a derived implementation to override just a few.
    /// </summary>
    /// <typeparam name="TResult">Result type</typeparam>
    public abstract class RuntimeValueDoubleDispatch<TResult> : IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, TResult>
    {
        /// <summary>
        /// There is one second-stage visitor per first-operand type; each gets the first operand's
        /// value as its state and is visited with the second operand's runtime type. The fields are
        /// public and not readonly, and every Visit method reads its field on each call, so a
        /// visitor assigned after construction is used from the next dispatch onward.
        /// </summary>
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, VariantTypeCode, TResult> Arg2VisitorSpecialType;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, double, TResult> Arg2VisitorDouble;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, int, TResult> Arg2VisitorInt;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, string, TResult> Arg2VisitorString;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, bool, TResult> Arg2VisitorBool;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Guid, TResult> Arg2VisitorGuid;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, DateTime, TResult> Arg2VisitorDateTime;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, EnhancedValue, TResult> Arg2VisitorEnhancedValue;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, AppDefinedValue, TResult> Arg2VisitorAppDefinedValue;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IEnumerable<Variant>, TResult> Arg2VisitorValueList;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, byte[], TResult> Arg2VisitorByteArray;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, decimal, TResult> Arg2VisitorDecimal;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, CalcValueError, TResult> Arg2VisitorCalcValueError;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IReference, TResult> Arg2VisitorReference;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, RuntimeLambda, TResult> Arg2VisitorRuntimeLambda;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, TResult> Arg2VisitorReflected;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IValueArray, TResult> Arg2VisitorValueArray;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, ICellDataArray, TResult> Arg2VisitorCellDataArray;
        public IRuntimeValueVisitorWithState<IRuntimeFunctionContext, IValueArrayRef, TResult> Arg2VisitorValueArrayRef;

        /// <summary>
        /// Inheritors can provide a default return value.
        /// </summary>
        /// <param name="defaultReturnValue">Default return value, used by all of the double-visitor implentations.</param>
        protected RuntimeValueDoubleDispatch(TResult defaultReturnValue)
        {
            // Each field gets its own fixed-return visitor holding the same default, so any type
            // pair whose field is never replaced yields defaultReturnValue; a derived constructor
            // body runs after this one, so fields it assigns are not overwritten here.
            Arg2VisitorSpecialType = new FixedReturnVisitorWithState<IRuntimeFunctionContext, VariantTypeCode, TResult>(defaultReturnValue);
            Arg2VisitorDouble = new FixedReturnVisitorWithState<IRuntimeFunctionContext, double, TResult>(defaultReturnValue);
            Arg2VisitorInt = new FixedReturnVisitorWithState<IRuntimeFunctionContext, int, TResult>(defaultReturnValue);
            Arg2VisitorString = new FixedReturnVisitorWithState<IRuntimeFunctionContext, string, TResult>(defaultReturnValue);
            Arg2VisitorBool = new FixedReturnVisitorWithState<IRuntimeFunctionContext, bool, TResult>(defaultReturnValue);
            Arg2VisitorGuid = new FixedReturnVisitorWithState<IRuntimeFunctionContext, Guid, TResult>(defaultReturnValue);
            Arg2VisitorDateTime = new FixedReturnVisitorWithState<IRuntimeFunctionContext, DateTime, TResult>(defaultReturnValue);
            Arg2VisitorEnhancedValue = new FixedReturnVisitorWithState<IRuntimeFunctionContext, EnhancedValue, TResult>(defaultReturnValue);
            Arg2VisitorAppDefinedValue = new FixedReturnVisitorWithState<IRuntimeFunctionContext, AppDefinedValue, TResult>(defaultReturnValue);
            Arg2VisitorValueList = new FixedReturnVisitorWithState<IRuntimeFunctionContext, IEnumerable<Variant>, TResult>(defaultReturnValue);
            Arg2VisitorByteArray = new FixedReturnVisitorWithState<IRuntimeFunctionContext, byte[], TResult>(defaultReturnValue);
            Arg2VisitorDecimal = new FixedReturnVisitorWithState<IRuntimeFunctionContext, decimal, TResult>(defaultReturnValue);
            Arg2VisitorCalcValueError = new FixedReturnVisitorWithState<IRuntimeFunctionContext, CalcValueError, TResult>(defaultReturnValue);
            Arg2VisitorReference = new FixedReturnVisitorWithState<IRuntimeFunctionContext, IReference, TResult>(defaultReturnValue);
            Arg2VisitorRuntimeLambda = new FixedReturnVisitorWithState<IRuntimeFunctionContext, RuntimeLambda, TResult>(defaultReturnValue);
            Arg2VisitorReflected = new FixedReturnVisitorWithState<IRuntimeFunctionContext, Variant, TResult>(defaultReturnValue);
            Arg2VisitorValueArray = new FixedReturnVisitorWithState<IRuntimeFunctionContext, IValueArray, TResult>(defaultReturnValue);
            Arg2VisitorCellDataArray = new FixedReturnVisitorWithState<IRuntimeFunctionContext, ICellDataArray, TResult>(defaultReturnValue);
            Arg2VisitorValueArrayRef = new FixedReturnVisitorWithState<IRuntimeFunctionContext, IValueArrayRef, TResult>(defaultReturnValue);
        }

        /// <summary>
        /// For special values the type code itself becomes the state, so Arg2VisitorSpecialType can
        /// tell which special kind the first operand was while it visits the second operand.
        /// </summary>
        public TResult VisitSpecial(IRuntimeFunctionContext context, Variant arg2, VariantTypeCode specialType)
            { return arg2.Accept(context, specialType, Arg2VisitorSpecialType); }
        /// <summary>
        /// Example: comparing 3.0 with a string, the first operand lands here with value 3.0 and
        /// arg2 holding the string; arg2.Accept then calls the string overload of Arg2VisitorDouble
        /// with state 3.0, which returns the default unless a derived class replaced that field.
        /// </summary>
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, double value)
            { return arg2.Accept(context, value, Arg2VisitorDouble); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, int value)
            { return arg2.Accept(context, value, Arg2VisitorInt); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, string value)
            { return arg2.Accept(context, value, Arg2VisitorString); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, bool value)
            { return arg2.Accept(context, value, Arg2VisitorBool); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, Guid value)
            { return arg2.Accept(context, value, Arg2VisitorGuid); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, DateTime value)
            { return arg2.Accept(context, value, Arg2VisitorDateTime); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, EnhancedValue value)
            { return arg2.Accept(context, value, Arg2VisitorEnhancedValue); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, AppDefinedValue value)
            { return arg2.Accept(context, value, Arg2VisitorAppDefinedValue); }
        /// <summary>
        /// A list operand is forwarded as the enumerable itself rather than element by element, so
        /// any per-element handling belongs to Arg2VisitorValueList.
        /// </summary>
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, IEnumerable<Variant> valueList)
            { return arg2.Accept(context, valueList, Arg2VisitorValueList); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, byte[] value)
            { return arg2.Accept(context, value, Arg2VisitorByteArray); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, decimal value)
            { return arg2.Accept(context, value, Arg2VisitorDecimal); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, CalcValueError value)
            { return arg2.Accept(context, value, Arg2VisitorCalcValueError); }
        /// <summary>
        /// A reference is handed on unresolved, since neither operand is dereferenced here; turning
        /// it into a value is left to Arg2VisitorReference.
        /// </summary>
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, IReference value)
            { return arg2.Accept(context, value, Arg2VisitorReference); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, RuntimeLambda value)
            { return arg2.Accept(context, value, Arg2VisitorRuntimeLambda); }
        /// <summary>
        /// Value arrays, cell data arrays and array references each have their own field, so a
        /// derived class that handles arrays must replace all three to cover every array shape.
        /// </summary>
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, IValueArray value)
            { return arg2.Accept(context, value, Arg2VisitorValueArray); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, ICellDataArray value)
            { return arg2.Accept(context, value, Arg2VisitorCellDataArray); }
        public TResult Visit(IRuntimeFunctionContext context, Variant arg2, IValueArrayRef value)
            { return arg2.Accept(context, value, Arg2VisitorValueArrayRef); }
    }
}
