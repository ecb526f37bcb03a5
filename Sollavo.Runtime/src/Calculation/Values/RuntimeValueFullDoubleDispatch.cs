/*
 * Turns a binary operation on two runtime values into one method call per pair of value types, as
 * a base class for operations that override only the pairs they support. A call first enters a
 * single-operand overload. That overload hands the typed first operand and this same visitor to
 * the second Variant's Accept, so the second operand's type can pick an overload taking both typed
 * values. Pairs a subclass leaves alone return the abstract DefaultResult. When the readonly
 * _elementwiseArray flag is set at construction, any pair with an IValueArray or ICellDataArray
 * side goes to one of three Elementwise hooks instead, with the other side wrapped as a single
 * value through RuntimeValueProxy.Proxy.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /*
     * @name	RuntimeValueFullDoubleDispatch<TResult>
     * @description
     * This implementation can be used to dispatch the double dispatch operation of
     * IRuntimeValueDoubleDispatch.
     * 
     * It implements every single permutation of both parameter lists.
     * You can either implement all of those permutations, or you only provide implementations in those
     * cases that makes sense for your specific class. 
     * The single-field visits pass the first argument on to the second one, and all dual-field visits
     * default to DefaultResult().
     * 
     * This implementation also helps to create implementations where Array Parameters operate elementwise.
     * The Elementwise visits are terminal and do not go deeper than the array level. It is up to the
     * derived class to provide these implementations if applicable. If not given, they throw an
     * InvalidOperationException.
    */
    public abstract class RuntimeValueFullDoubleDispatch<TResult> : IRuntimeValueDoubleDispatch<TResult>
    {
        /// <summary>
        /// Fixed for the life of the instance, since it is readonly and only the constructor writes
        /// it. Every two-operand overload with an IValueArray or ICellDataArray on either side
        /// tests it first: true sends the pair to an Elementwise hook, and false sends it to
        /// DefaultResult. Pairs with no such array never read it, and that includes IValueArrayRef
        /// against IValueArrayRef.
        /// </summary>
        protected readonly bool _elementwiseArray;
        
        /// <summary>
        /// Fallback for every typed pair a subclass does not override, and for array pairs while
        /// _elementwiseArray is false. It is called afresh on each fallback and its value is
        /// returned as is, with no caching. A subclass that builds a new object or an error value
        /// here therefore does that work once per unsupported pair.
        /// </summary>
        public abstract TResult DefaultResult();

        /// <summary>
        /// Protected, so only subclasses choose the mode. Passing false makes the three Elementwise
        /// hooks unreachable from this class, so a subclass built that way need not override them.
        /// Passing true without overriding them makes the first array operand raise
        /// InvalidOperationException.
        /// </summary>
        protected RuntimeValueFullDoubleDispatch(bool elementwiseArray)
        {
            _elementwiseArray = elementwiseArray;
        }

        /// <summary>
        /// First dispatch stage for a first operand that is a special type code rather than a
        /// value. The code itself travels as the first operand, so the second stage can land in the
        /// overloads whose arg1 is a VariantTypeCode. The name specialType is reused in the second
        /// stage for a special second operand, where it comes last.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, VariantTypeCode specialType)
        {
            // Passing this, not a new visitor, keeps the subclass overrides and the
            // _elementwiseArray setting in force for the second stage.
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, VariantTypeCode, TResult>(context, specialType, this);
        }

        /// <summary>
        /// First dispatch stage for a Double first operand; the single-operand overloads below
        /// repeat this shape for their own types. Overriding one of them without calling
        /// arg2.Accept stops every pair that starts with that type before the second operand is
        /// looked at. None of that type's two-operand overloads would then run.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Double value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Double, TResult>(context, value, this);
        }

        /// <summary>
        /// Int32 is handed on as an Int32, not widened to Double. The Int32 row of two-operand
        /// overloads is therefore separate from the Double row and needs its own overrides.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Int32 value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Int32, TResult>(context, value, this);
        }

        /// <summary>
        /// The string is passed on unchanged, and nothing at this level checks it for null. Any
        /// null handling belongs to Accept or to the overload finally chosen.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, String value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, String, TResult>(context, value, this);
        }

        /// <summary>
        /// Booleans get their own row too; nothing here converts them to numbers before the second
        /// operand is resolved.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Boolean value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Boolean, TResult>(context, value, this);
        }

        /// <summary>
        /// Guid values are forwarded with the same Accept shape as the other scalar types, and they
        /// get no conversion.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Guid value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Guid, TResult>(context, value, this);
        }

        /// <summary>
        /// DateTime first operands keep their own type through both stages. Date arithmetic with a
        /// Double or Int32 lands in Visit(DateTime, Double) or Visit(DateTime, Int32) below, each
        /// of which defaults until overridden.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, DateTime value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, DateTime, TResult>(context, value, this);
        }

        /// <summary>
        /// EnhancedValue is forwarded without being unwrapped. Its contents are visible only to an
        /// override in the EnhancedValue row.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, EnhancedValue value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, EnhancedValue, TResult>(context, value, this);
        }

        /// <summary>
        /// AppDefinedValue follows the same forwarding path. Beyond the array pairs, this class
        /// gives it no elementwise or conversion treatment of its own.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, AppDefinedValue value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, AppDefinedValue, TResult>(context, value, this);
        }

        /// <summary>
        /// A list first operand is forwarded as a whole IEnumerable and is not enumerated here. In
        /// the second stage it is wrapped by CreateValueFromList only when paired with an array in
        /// elementwise mode; every other pairing returns DefaultResult.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, IEnumerable<Variant> valueList)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, IEnumerable<Variant>, TResult>(context, valueList, this);
        }

        /// <summary>
        /// A byte array is forwarded as one first operand. Although it is an array in the CLR
        /// sense, the second stage treats it as a scalar: paired with an IValueArray it goes to
        /// ElementwiseScalarArray, never to ElementwiseArrayArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Byte[] value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Byte[], TResult>(context, value, this);
        }

        /// <summary>
        /// Decimal keeps its own row, separate from Double and Int32; nothing here converts between
        /// the numeric types.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Decimal value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Decimal, TResult>(context, value, this);
        }

        /// <summary>
        /// An error first operand is not short-circuited here. It goes through the same second
        /// stage, where the CalcValueError row returns DefaultResult unless overridden, so error
        /// propagation is up to DefaultResult or the subclass.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, CalcValueError value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, CalcValueError, TResult>(context, value, this);
        }

        /// <summary>
        /// The reference is forwarded as is, not dereferenced. A subclass sees Reference.IReference
        /// in the second stage and must resolve it itself if the operation needs the referenced
        /// value.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, Reference.IReference value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, Reference.IReference, TResult>(context, value, this);
        }

        /// <summary>
        /// A lambda first operand is forwarded without being invoked, and its row returns
        /// DefaultResult for every non-array partner.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, RuntimeLambda value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, RuntimeLambda, TResult>(context, value, this);
        }

        /// <summary>
        /// Called with the array on the left. It is reached from the IValueArray and ICellDataArray
        /// rows when _elementwiseArray is true and the second operand is not an array. The scalar
        /// arrives already wrapped as a Variant by RuntimeValueProxy.Proxy. A cell data array
        /// arrives as its ValueArray, and an IValueArrayRef second operand arrives as the value
        /// built from its Array and ReferencedPosition.
        /// </summary>
        public virtual TResult ElementwiseArrayScalar(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Variant arg2)
        {
            // Every caller in this class checks _elementwiseArray first, so with the flag false
            // this throw cannot be reached from here. With the flag true and no override, the
            // first array-scalar pair fails.
            throw new InvalidOperationException("Override this in your derived class if using elementwise evaluation");
        }

        /// <summary>
        /// Mirror of ElementwiseArrayScalar with the scalar kept on the left, so operand order
        /// survives. For a subtraction, 10 against an array {1, 2} arrives here as (10, array),
        /// while the array against 10 arrives at ElementwiseArrayScalar as (array, 10). Callers are
        /// the scalar rows, including special codes, lists, byte arrays and IValueArrayRef, paired
        /// with an IValueArray or ICellDataArray while _elementwiseArray is true.
        /// </summary>
        public virtual TResult ElementwiseScalarArray(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg1, IValueArray arg2)
        {
            // Same reachability as the other throwing hooks: only a true _elementwiseArray leads
            // here.
            throw new InvalidOperationException("Override this in your derived class if using elementwise evaluation");
        }
        
        /// <summary>
        /// Reached when both operands are arrays, value arrays or cell data arrays in either
        /// order, and _elementwiseArray is true. Shape matching between the two arrays is left to
        /// the override.
        /// </summary>
        public virtual TResult ElementwiseArrayArray(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2)
        {
            // Both arrays arrive as IValueArray even when either came in as an ICellDataArray, so
            // an override cannot tell the two sources apart.
            throw new InvalidOperationException("Override this in your derived class if using elementwise evaluation");
        }

        /// <summary>
        /// An array first operand is forwarded whole. Whether it is processed elementwise is
        /// decided only in the second stage, after the other operand's type is known.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, IValueArray value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, IValueArray, TResult>(context, value, this);
        }

        /// <summary>
        /// The cell data array is forwarded in its wrapper. Its ValueArray is read only in
        /// second-stage overloads, and only when _elementwiseArray is true.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, ICellDataArray value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, ICellDataArray, TResult>(context, value, this);
        }

        /// <summary>
        /// An IValueArrayRef is forwarded as a reference into an array. In the second stage it
        /// becomes a single value, built from its Array and ReferencedPosition, only when the other
        /// operand is an IValueArray or ICellDataArray and _elementwiseArray is true. All other
        /// pairings return DefaultResult, including two refs.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Variant arg2, IValueArrayRef value)
        {
            return arg2.Accept<Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext, IValueArrayRef, TResult>(context, value, this);
        }

        /// <summary>
        /// Start of the second-stage rows: each row fixes the first operand's type, and each
        /// overload in it fixes the second's. In this row the first operand is a special type code,
        /// and a pair of two special codes ends here in DefaultResult.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A special code against a plain Double, Int32, String and the like is not converted to a
        /// value here. Each such pair returns DefaultResult unless a subclass overrides that exact
        /// signature.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The second parameter here, and in the matching overload of each row, is named valueList
        /// rather than arg2. It is the list operand that CreateValueFromList wraps in the array
        /// rows.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The special code on the left is rebuilt with CreateSpecial(arg1). The array rows use the
        /// same factory, as CreateSpecial(specialType), when the special code comes second, so both
        /// orders hand the hook a scalar made the same way.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateSpecial(arg1), arg2);

            return DefaultResult();
        }

        /// <summary>
        /// The cell data array is unwrapped to its ValueArray before the hook, and only inside the
        /// flag check. With _elementwiseArray false, the ValueArray property is never read.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateSpecial(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// A ref against a special code gets no elementwise handling even with the flag set. Only
        /// an IValueArray or ICellDataArray partner turns a ref into a scalar.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, VariantTypeCode arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the Double row. This overload pairs a Double with a special code; it has no
        /// array side, so it returns DefaultResult whatever the flag.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Same-type pair. Overriding it alone does not cover Double with Int32 or with Decimal;
        /// those are separate overloads in this row and fall to DefaultResult until they are
        /// overridden too.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Double arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Order matters: Double then Int32 lands here, while Int32 then Double lands in the Int32
        /// row, so a commutative operation needs both overridden.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Worked case: with _elementwiseArray true, 2.5 against an array becomes
        /// ElementwiseScalarArray(context, CreateValue(2.5), array), with the scalar on the left.
        /// With the flag false the result is DefaultResult() and the array is not inspected.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        /// <summary>
        /// Same as the IValueArray case, except that arg2.ValueArray is passed, so the hook
        /// receives the inner array.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// Double against a ref returns DefaultResult even in elementwise mode; the ref is not
        /// resolved to its element here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Double arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the Int32 row, laid out like the Double row. Array partners consult the flag;
        /// everything else returns DefaultResult, this special-code pair included.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Int32 then Double, the mirror of Visit(Double, Int32) in the Double row; overriding one
        /// does not cover the other.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Double arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Int32 with Int32 stays integer-typed at this level. Nothing here computes, so any
        /// overflow rule belongs to the override.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The Int32 goes to CreateValue as an Int32; this class does not convert it to Double
        /// first.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// A ref partner gets no elementwise path here, as in the other scalar rows.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Int32 arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the String row. A string is not parsed as a number by this class, so a String
        /// paired with a Double or Int32 returns DefaultResult unless overridden.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two strings fall back to DefaultResult; comparison or concatenation is up to a subclass
        /// override of this signature.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A string against an array is wrapped with CreateValue(arg1) and reaches the hook as the
        /// left operand; its content is not examined here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// String against a ref takes no elementwise path, whatever _elementwiseArray holds.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, String arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the Boolean row. Booleans are not turned into numbers here, so Boolean with
        /// Double, Int32 or Decimal each needs its own override.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A Boolean against an array is wrapped as a single value and kept on the left for
        /// ElementwiseScalarArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// Boolean against a ref returns DefaultResult in both modes.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Boolean arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the Guid row. Apart from the array partners, every pair returns DefaultResult,
        /// Guid with Guid included.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Guid against an array follows the scalar-left elementwise path, wrapped with
        /// CreateValue(arg1).
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Guid arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the DateTime row. No date arithmetic happens in this class, so a DateTime with
        /// a Double or Int32 returns DefaultResult until overridden.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Guid arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two DateTime values fall back too; a subtraction or comparison of dates needs an
        /// override of exactly this signature.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// DateTime against an array goes to ElementwiseScalarArray, with the date wrapped by
        /// CreateValue.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// DateTime against a ref gets no elementwise handling, whatever the flag.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, DateTime arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the EnhancedValue row. The enhanced value is not unwrapped against any scalar
        /// partner, so each pair returns DefaultResult unless overridden.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The EnhancedValue is passed to CreateValue as it is, without unwrapping, and the result
        /// goes to the scalar-left hook.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, EnhancedValue arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the AppDefinedValue row. It is handled like the other scalar rows, with no
        /// treatment of its own for application-defined types.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// AppDefinedValue against an array is wrapped with CreateValue and handed to the
        /// scalar-left hook.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, AppDefinedValue arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the list row. For elementwise purposes a list on the left is a scalar; against
        /// non-array partners, and against a ref, it returns DefaultResult.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two lists return DefaultResult even in elementwise mode, since neither is an IValueArray
        /// or ICellDataArray; they are not zipped or compared item by item here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The whole list is collapsed into one value by CreateValueFromList and used as the scalar
        /// side. A three-item list against an array therefore reaches ElementwiseScalarArray with
        /// one scalar, not three.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValueFromList(arg1), arg2);

            return DefaultResult();
        }

        /// <summary>
        /// Same collapse as above, with the cell data array unwrapped to its ValueArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValueFromList(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the byte array row. The bytes form one operand, not a sequence of elements.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two byte arrays return DefaultResult in either mode; they are not combined element by
        /// element here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A byte array against an IValueArray takes the scalar-array path: the byte array is
        /// wrapped whole with CreateValue and reaches ElementwiseScalarArray as one value on the
        /// left.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Byte[] arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the Decimal row, separate from Double. Decimal with Double lands here, Double
        /// with Decimal lands in the Double row, and neither converts.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Decimal with Decimal returns DefaultResult until overridden.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Decimal against an array is wrapped with the Decimal overload of CreateValue and passed
        /// to the scalar-left hook.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Decimal arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the error row. This class gives errors no priority: an error with any non-array
        /// partner returns DefaultResult, so propagating the error is the job of DefaultResult or
        /// of overrides in this row.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two errors also return DefaultResult; if a subclass wants one error to win, it must
        /// decide that in an override here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// With the flag on, an error against an array is not returned directly. It is wrapped with
        /// CreateValue and handed to ElementwiseScalarArray like any other scalar.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, CalcValueError arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the reference row. The reference is not dereferenced here, so a reference
        /// paired with a Double still lands in Visit(Reference.IReference, Double) and returns
        /// DefaultResult unless overridden.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Two references fall back to DefaultResult; resolving either one is left to an override.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The reference object is wrapped with CreateValue for the hook; its target is not read
        /// here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, Reference.IReference arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the lambda row. A lambda is not invoked against any partner in this class.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A lambda against an array is wrapped as a single value and goes to
        /// ElementwiseScalarArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1), arg2.ValueArray);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, RuntimeLambda arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// Start of the array row. Every overload in it checks the flag, because the left side is
        /// an IValueArray. A special code on the right is wrapped with CreateSpecial, and other
        /// scalars with CreateValue, before ElementwiseArrayScalar.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, VariantTypeCode specialType)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateSpecial(specialType));

            return DefaultResult();
        }

        /// <summary>
        /// Worked case: with _elementwiseArray true, an array against 2.5 becomes
        /// ElementwiseArrayScalar(context, array, CreateValue(2.5)), keeping the array on the left.
        /// With the flag false the pair returns DefaultResult.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Double arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Int32 arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// A string on the right is wrapped whole; the array is not matched against the string's
        /// characters.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, String arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Boolean arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Guid arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, DateTime arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, EnhancedValue arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, AppDefinedValue arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// A list on the right is collapsed with CreateValueFromList into one scalar rather than
        /// matched against the array.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, IEnumerable<Variant> valueList)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValueFromList(valueList));

            return DefaultResult();
        }

        /// <summary>
        /// A byte array on the right takes the scalar path again, through CreateValue.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Byte[] arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Decimal arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// An error on the right goes to the hook wrapped as a scalar; the array is not replaced by
        /// the error here.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, CalcValueError arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, Reference.IReference arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, RuntimeLambda arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// The only pairing in this row that passes both arguments straight through to
        /// ElementwiseArrayArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayArray(context, arg1, arg2);

            return DefaultResult();
        }

        /// <summary>
        /// The right-hand cell data array is unwrapped to its ValueArray, so the hook sees two
        /// IValueArray arguments.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayArray(context, arg1, arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// A ref holds an array but is not treated as one. CreateValue(arg2.Array,
        /// arg2.ReferencedPosition) turns it into a single value, so array against ref goes
        /// array-scalar, not array-array.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArray arg1, IValueArrayRef arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1, RuntimeValueProxy.Proxy.CreateValue(arg2.Array, arg2.ReferencedPosition));

            return DefaultResult();
        }

        /// <summary>
        /// Start of the cell data array row. It mirrors the IValueArray row with arg1.ValueArray in
        /// place of arg1, read only inside the flag check; with _elementwiseArray false, each
        /// overload returns DefaultResult without touching ValueArray.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, VariantTypeCode specialType)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateSpecial(specialType));

            return DefaultResult();
        }

        /// <summary>
        /// A cell data array against a Double reaches ElementwiseArrayScalar as (arg1.ValueArray,
        /// CreateValue(arg2)).
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Double arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Int32 arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, String arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Boolean arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Guid arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, DateTime arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, EnhancedValue arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, AppDefinedValue arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// A list on the right collapses into one value here too, through CreateValueFromList.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, IEnumerable<Variant> valueList)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValueFromList(valueList));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Byte[] arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Decimal arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, CalcValueError arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, Reference.IReference arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// A lambda on the right is wrapped whole, and no invocation happens at this level.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, RuntimeLambda arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2));

            return DefaultResult();
        }

        /// <summary>
        /// This overload and the next one call ElementwiseArrayArray, not ElementwiseArrayScalar.
        /// arg1 is unwrapped to its ValueArray, and a cell data array in arg2 is unwrapped to its
        /// ValueArray too. A subclass that changes either path changes what both-array cell data
        /// operations return.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayArray(context, arg1.ValueArray, arg2);

            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayArray(context, arg1.ValueArray, arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// Both sides are unwrapped: the cell data array to its ValueArray, and the ref to a single
        /// value from its Array and ReferencedPosition. The result is an array-scalar call.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, ICellDataArray arg1, IValueArrayRef arg2)
        {
            if (_elementwiseArray)
                return ElementwiseArrayScalar(context, arg1.ValueArray, RuntimeValueProxy.Proxy.CreateValue(arg2.Array, arg2.ReferencedPosition));

            return DefaultResult();
        }

        /// <summary>
        /// Start of the ref row. A ref on the left gets elementwise treatment only against an
        /// IValueArray or ICellDataArray. Every other partner returns DefaultResult whatever the
        /// flag, including the special code here.
        /// </summary>
        public virtual TResult VisitSpecial(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, VariantTypeCode specialType)
        {
            return DefaultResult();
        }

        /// <summary>
        /// A ref against a Double is not resolved to its element; this returns DefaultResult in
        /// both modes.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Double arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Int32 arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, String arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Boolean arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Guid arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, DateTime arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, EnhancedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, AppDefinedValue arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, IEnumerable<Variant> valueList)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Byte[] arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Decimal arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, CalcValueError arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, Reference.IReference arg2)
        {
            return DefaultResult();
        }

        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, RuntimeLambda arg2)
        {
            return DefaultResult();
        }

        /// <summary>
        /// The ref is resolved to a single value with CreateValue(arg1.Array,
        /// arg1.ReferencedPosition) and stays on the left, so ref against array calls
        /// ElementwiseScalarArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, IValueArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1.Array, arg1.ReferencedPosition), arg2);

            return DefaultResult();
        }

        /// <summary>
        /// As above, with the cell data array unwrapped to its ValueArray.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return ElementwiseScalarArray(context, RuntimeValueProxy.Proxy.CreateValue(arg1.Array, arg1.ReferencedPosition), arg2.ValueArray);

            return DefaultResult();
        }

        /// <summary>
        /// Two refs return DefaultResult even in elementwise mode. Neither is resolved to a value,
        /// since the ref-to-scalar conversion happens only beside an array.
        /// </summary>
        public virtual TResult Visit(Sollavo.Runtime.Calculation.FunctionSupport.IRuntimeFunctionContext context, IValueArrayRef arg1, IValueArrayRef arg2)
        {
            return DefaultResult();
        }
    }
}
