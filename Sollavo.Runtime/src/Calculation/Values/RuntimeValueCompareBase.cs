/*
 * Gives every pairing of two different runtime value kinds a fixed ordering result, so a comparer
 * built on the double-dispatch visitor only has to decide how two values of the same kind compare.
 * Each mixed override ignores the operand values and returns either _lessResult or _greaterResult,
 * chosen by where the two kinds sit in OrderedTypes. The subclass fills those fields and
 * implements the abstract same-kind visits plus IsEqualResult and NotEqualResult. Pairings with a
 * value array or cell-data array on either side first test the inherited _elementwiseArray flag,
 * and when it is set they hand the call to the base dispatcher instead of ranking. A special value
 * arrives as a VariantTypeCode: with it on the left the method is named Visit, and with it on the
 * right it is VisitSpecial.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Orders values of different kinds by a fixed rank. When the left operand's kind comes before
    /// the right's in OrderedTypes, the result is _lessResult; when it comes after, the result is
    /// _greaterResult. For example, an int on the left against a double on the right gives
    /// _greaterResult, because Int follows Double. Same-kind pairs stay abstract, so each concrete
    /// comparer decides them. Every mixed override here must keep this rank, or sorting and
    /// comparison give answers that depend on which side a value is on.
    /// </summary>
    public abstract class RuntimeValueCompareBase<TResult> : RuntimeValueFullDoubleDispatch<TResult>
    {
        /// <summary>
        /// The rank that the mixed-kind overrides follow. Reordering members does not change any
        /// result, because each override returns a fixed field. If the order changes, both
        /// overrides of every affected pair must be edited to match.
        /// </summary>
        public enum OrderedTypes
        {
            /// <summary>
            /// Ranks lowest: a special value is less than every other kind.
            /// </summary>
            Special,
            /// <summary>
            /// Double sits just above Special. No operand value is read, so a double of 1000.0 on
            /// the left against the int 2 on the right gives _lessResult.
            /// </summary>
            Double,
            /// <summary>
            /// Int sits directly above Double, so int and double operands are never compared
            /// numerically in this class: the int 2 against the double 100.0 gives _greaterResult.
            /// </summary>
            Int,
            /// <summary>
            /// Decimal ranks above double and int but below string. That is why a decimal against a
            /// double gives _greaterResult and a decimal against a string gives _lessResult.
            /// </summary>
            Decimal,
            /// <summary>
            /// String ranks above every numeric kind and below Bool. A string on the left against
            /// the int 5 gives _greaterResult whatever text it holds, and its length is never read.
            /// </summary>
            String,
            /// <summary>
            /// Bool ranks above String and below Error. A bool is not read as 0 or 1 here, so false
            /// on the left against the double -5.0 gives _greaterResult.
            /// </summary>
            Bool,
            /// <summary>
            /// Error sits in the middle of the rank, above Bool and below Reference, so errors sort
            /// neither first nor last among mixed kinds. An error against a string gives
            /// _greaterResult, and against a Guid it gives _lessResult.
            /// </summary>
            Error,
            /// <summary>
            /// Reference ranks above Error and below Guid. The ranking overrides never look up the
            /// referenced target, so only the fact that an operand is a reference counts.
            /// </summary>
            Reference,
            /// <summary>
            /// Guid ranks above Reference and below DateTime. The Guid overrides return
            /// _greaterResult against a reference and _lessResult against a DateTime.
            /// </summary>
            Guid,
            /// <summary>
            /// DateTime ranks above Guid. A date is not turned into a number here, so any DateTime
            /// outranks any double, int or decimal, however early the date.
            /// </summary>
            DateTime,
            /// <summary>
            /// EnhancedValue ranks above DateTime and below AppDefinedValue. The ranking overrides
            /// do not unwrap its contents.
            /// </summary>
            EnhancedValue,
            /// <summary>
            /// AppDefinedValue is the highest scalar kind. The kinds after it that have overrides
            /// here are lists, byte arrays, lambdas and the three array kinds.
            /// </summary>
            AppDefinedValue,
            /// <summary>
            /// List is the rank used for IEnumerable&lt;Variant&gt; operands. No ranking override
            /// enumerates the sequence, so an empty list ranks the same as a long one.
            /// </summary>
            List,
            /// <summary>
            /// ByteArray covers byte[] operands and ranks just above List. The bytes and the array
            /// length are never read when ranking.
            /// </summary>
            ByteArray,
            /// <summary>
            /// Lambda covers RuntimeLambda operands. A lambda is never invoked by the ranking
            /// overrides; it only outranks the kinds listed before it.
            /// </summary>
            Lambda,
            Reflected,
            /// <summary>
            /// ValueArray covers IValueArray operands. Its place matters only while the elementwise
            /// flag is clear; with the flag set, most of its mixed pairings go to the base
            /// dispatcher instead.
            /// </summary>
            ValueArray,
            /// <summary>
            /// CellDataArray covers ICellDataArray operands and ranks between ValueArray and
            /// ValueArrayRef. When ranked, a cell-data array beats a value array but loses to an
            /// array reference.
            /// </summary>
            CellDataArray,
            /// <summary>
            /// Ranks highest: an array reference is greater than every scalar and every other array
            /// kind.
            /// </summary>
            ValueArrayRef,
        }

        /// <summary>
        /// The subclass sets these three fields. Until it does, every mixed-kind override returns
        /// default(TResult).
        /// </summary>
        protected TResult _greaterResult;
        /// <summary>
        /// Returned by every mixed pairing whose left kind ranks lower. The field is read on each
        /// call, so whatever the subclass assigns in its own constructor is what all later calls
        /// return.
        /// </summary>
        protected TResult _lessResult;
        /// <summary>
        /// No override in this class returns _equalResult, because two different kinds are never
        /// ranked as equal here. Only the subclass's same-kind overrides can make use of it.
        /// </summary>
        protected TResult _equalResult;

        /// <summary>
        /// Lets the subclass say which TResult values count as equal or unequal. This base never
        /// uses them for the mixed-kind pairs.
        /// </summary>
        /// <summary>
        /// Every pairing is overridden below, so this is only reached before the subclass sets the
        /// three result fields; like those fields it is then default(TResult).
        /// </summary>
        public override TResult DefaultResult() => default(TResult);

        /// <summary>
        /// Abstract, so each concrete comparer must implement it. No member of this class calls it,
        /// and the ranking overrides return their fields without testing them.
        /// </summary>
        protected abstract bool IsEqualResult(TResult result);
        /// <summary>
        /// Declared separately from IsEqualResult. This class does not require one to be the
        /// negation of the other, so the subclass defines both answers itself.
        /// </summary>
        protected abstract bool NotEqualResult(TResult result);

        /// <summary>
        /// The eighteen same-kind pairings below stay abstract, one for each kind that has mixed
        /// overrides, so every concrete comparer supplies the value comparison. This one receives
        /// two special codes.
        /// </summary>
        public abstract override TResult VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode arg1, VariantTypeCode arg2);
        /// <summary>
        /// A pair of doubles is the only pairing in which double values are compared, so any rule
        /// for cases such as NaN belongs in the subclass's override of this method.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, double arg1, double arg2);
        /// <summary>
        /// The subclass decides int against int. An int against a double never reaches this method,
        /// because that pairing is ranked by kind.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, int arg1, int arg2);
        /// <summary>
        /// Only two strings arrive here, so any choice about case or culture in string comparison
        /// is left to the subclass.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, string arg1, string arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, bool arg1, bool arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, Guid arg1, Guid arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, DateTime arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, EnhancedValue arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, AppDefinedValue arg2);
        /// <summary>
        /// The list overloads name the right-hand list valueList rather than arg2. The mixed
        /// overloads further down keep that name wherever the list is on the right.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IEnumerable<Variant> valueList);
        public abstract override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, byte[] arg2);
        /// <summary>
        /// Decimal against decimal is abstract like the other same-kind pairs. A decimal against a
        /// double or int is ranked by kind and never reaches this method.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, decimal arg1, decimal arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, CalcValueError arg2);
        /// <summary>
        /// Only the subclass compares two references; the mixed overrides never look through a
        /// reference.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, Reference.IReference arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, RuntimeLambda arg2);
        /// <summary>
        /// Two value arrays reach the subclass's override. The _elementwiseArray flag in this class
        /// does not decide whether they are compared element by element.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2);
        /// <summary>
        /// Two cell-data arrays also go to the subclass's override.
        /// </summary>
        public abstract override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, ICellDataArray arg2);
        public abstract override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, IValueArrayRef arg2);

        /// <summary>
        /// When elementwiseArray is true, most pairings with an IValueArray or ICellDataArray are
        /// passed to the base dispatcher. When it is false, the array is ranked as a single value
        /// like any other kind.
        /// </summary>
        protected RuntimeValueCompareBase(bool elementwiseArray) : base(elementwiseArray)
        {
        }

        /// <summary>
        /// A special value on the left is always less, whatever the right-hand kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, double arg2)
            => _lessResult;
        /// <summary>
        /// Every Visit with a VariantTypeCode on the left ranks the special value lowest among
        /// non-array kinds, so a special code against int.MinValue still gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, int arg2)
            => _lessResult;
        /// <summary>
        /// The string-on-the-left VisitSpecial is the mirror of this override and returns
        /// _greaterResult, so the two must change together.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, string arg2)
            => _lessResult;
        /// <summary>
        /// Mirrors the bool-on-the-left VisitSpecial, which gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, bool arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, Guid arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, DateTime arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, AppDefinedValue arg2)
            => _lessResult;
        /// <summary>
        /// The list on the right is not enumerated, so a special code against an empty list gives
        /// the same _lessResult as against a long one.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, IEnumerable<Variant> valueList)
            => _lessResult;
        /// <summary>
        /// Neither the length nor the contents of the byte array are read, so an empty byte[] on
        /// the right still gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, byte[] arg2) 
            => _lessResult;
        /// <summary>
        /// Decimal ranks above Special like the other numeric kinds. This agrees with the
        /// decimal-on-the-left VisitSpecial, which returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, decimal arg2)
            => _lessResult;
        /// <summary>
        /// A special value ranks below errors too, so an error on the right is ranked here like any
        /// other kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, CalcValueError arg2) =>
            _lessResult;
        /// <summary>
        /// The reference on the right is not resolved, so what it points at has no effect on this
        /// result.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, Reference.IReference arg2)
            => _lessResult;
        /// <summary>
        /// The lambda is not invoked; the special code ranks below it by kind alone.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, RuntimeLambda arg2)
            => _lessResult;
        /// <summary>
        /// With elementwise on, the base dispatcher handles this pairing. Otherwise a special value
        /// ranks below an array.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1,
            IValueArray arg2)
        {
            // With the flag set, the result is whatever the base dispatcher returns for a special
            // code and a value array, not a rank. The context is used only here, when the call is
            // passed on.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: ValueArray ranks above Special, and the array's size, emptiness and
            // contents play no part.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1,
            ICellDataArray arg2)
        {
            // This is the same test as in the value-array pairing above, so both array kinds
            // switch to the base dispatcher under the same flag.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: a cell-data array ranks above a special value.
            return _lessResult;
        }
        /// <summary>
        /// An array reference is never taken element by element here, even when _elementwiseArray
        /// is true.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, VariantTypeCode arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// Double is the lowest ordinary kind. It is greater only than a special value and less
        /// than everything else, int included.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, double arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// Worked case: the double 1000.0 on the left against the int 2 gives _lessResult, because
        /// Double ranks below Int. The int-on-the-left mirror returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, int arg2)
            => _lessResult;
        /// <summary>
        /// Mirror of the string-against-double override, which returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, string arg2)
            => _lessResult;
        /// <summary>
        /// A bool is not treated as a number, so a double against true gives _lessResult whatever
        /// the double is.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, bool arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, Guid arg2)
            => _lessResult;
        /// <summary>
        /// A DateTime on the right outranks any double; the date is not converted to a number for
        /// comparison.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, DateTime arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, AppDefinedValue arg2)
            => _lessResult;
        /// <summary>
        /// The list is not enumerated, so even a list holding only this double gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, IEnumerable<Variant> valueList)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// Double ranks below Decimal, so the double 1.5 against the decimal 0.5 gives _lessResult.
        /// The decimal-on-the-left mirror returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            decimal arg2) => _lessResult;
        /// <summary>
        /// An error on the right is ranked like any other kind, and it outranks a double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            CalcValueError arg2) => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            Reference.IReference arg2) => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            RuntimeLambda arg2) => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            IValueArray arg2)
        {
            // This is the same flag test as in every double-against-array override: with the flag
            // set, the base dispatcher decides instead of the rank.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: an array of any size, empty included, outranks a double.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            ICellDataArray arg2)
        {
            // Cell-data arrays follow the same flag test as value arrays.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// There is no flag test here: an array reference is ranked even when _elementwiseArray is
        /// set. This matches the array-reference-on-the-left override, which returns
        /// _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, double arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// An int is greater than a special value and a double, and less than a decimal and every
        /// later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, int arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the double-against-int override: the int 2 against the double 100.0 gives
        /// _greaterResult. Change both or neither, or the order will depend on which side each
        /// operand is on.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, double arg2) 
            => _greaterResult;
        /// <summary>
        /// Int ranks below String, so an int against any string, whatever its text, gives
        /// _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, string arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, bool arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, AppDefinedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// Int ranks below Decimal: the int 7 against the decimal 3 gives _lessResult, and the
        /// decimal-on-the-left mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, decimal arg2)
            => _lessResult;
        /// <summary>
        /// An int against an error gives _lessResult, because Error ranks above every numeric kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, CalcValueError arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, Reference.IReference arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, int arg1, IValueArray arg2)
        {
            // With the flag set, the base dispatcher handles an int against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the int.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, int arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// Array references are ranked without the flag test for ints too.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, int arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A string is greater than the numeric kinds (double, int and decimal) and less than bool
        /// and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, string arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// A string outranks a double whatever its text, so a string that reads as a number is not
        /// parsed here.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, double arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of int against string, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// String ranks just below Bool; the bool-on-the-left mirror returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, bool arg2) => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, AppDefinedValue arg2) 
            => _lessResult;
        /// <summary>
        /// The list on the right outranks the string without being enumerated.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, IEnumerable<Variant> valueList)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// A string ranks above a decimal, so this returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, decimal arg2)
            => _greaterResult;
        /// <summary>
        /// An error outranks a string; the error-on-the-left mirror returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, CalcValueError arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, Reference.IReference arg2)
            => _lessResult;
        /// <summary>
        /// A lambda on the right outranks a string and is not invoked.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, RuntimeLambda arg2)
            => _lessResult;
        /// <summary>
        /// With a string on the left, an array reference gives _lessResult without checking
        /// _elementwiseArray. The other two array kinds check it first.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, IValueArray arg2)
        {
            // Flag set: the string and the value array go to the base dispatcher.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the string.
            return _lessResult;
        }

        public override TResult Visit(IRuntimeFunctionContext context, string arg1, ICellDataArray arg2)
        {
            // The same flag test applies to a cell-data array on the right.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }

        /// <summary>
        /// There is no flag test, so the array reference outranks the string in either mode.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, string arg1, IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A bool is greater than the numeric kinds and strings, and less than an error and every
        /// later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, bool arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// A bool is not read as 0 or 1: false against the double -5.0 gives _greaterResult. The
        /// double-on-the-left mirror gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, double arg2) 
            => _greaterResult;
        /// <summary>
        /// As against a double, true or false outranks any int.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// Bool ranks directly above String, mirroring the string-against-bool override.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, string arg2) 
            => _greaterResult;
        /// <summary>
        /// A bool against a Guid gives _lessResult, because Error and Reference sit between them
        /// and Guid ranks higher still.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, AppDefinedValue arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// Bool ranks above Decimal, so true against the decimal 1 gives _greaterResult. The
        /// decimal-against-bool mirror gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, decimal arg2) 
            => _greaterResult;
        /// <summary>
        /// Error ranks directly above Bool; the error-on-the-left mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, CalcValueError arg2) 
            => _lessResult;
        /// <summary>
        /// A reference on the right outranks a bool and is not resolved.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, Reference.IReference arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, RuntimeLambda arg2)
            => _lessResult;
        /// <summary>
        /// As with strings, a bool against an array reference gives _lessResult without checking
        /// _elementwiseArray. The other two array kinds check it first.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, IValueArray arg2) 
        {
            // Flag set: the base dispatcher handles a bool against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the bool.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, ICellDataArray arg2) 
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// There is no flag test for an array reference on the right.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, bool arg1, IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A Guid is greater than everything ranked up to Reference, including errors and
        /// references, and less than DateTime and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, Guid arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// A Guid outranks every numeric kind, and its bytes are never read.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, double arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, int arg2)
            => _greaterResult;
        /// <summary>
        /// A Guid outranks a string whatever the string holds, so a string spelling a Guid is not
        /// parsed here.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// DateTime ranks directly above Guid; the DateTime-on-the-left mirror gives
        /// _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, DateTime arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, EnhancedValue arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, AppDefinedValue arg2) 
            => _lessResult;
        /// <summary>
        /// A list on the right outranks a Guid and is not enumerated.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// Guid ranks above Decimal; the decimal-against-Guid mirror gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, decimal arg2)
            => _greaterResult;
        /// <summary>
        /// Error and Reference both rank below Guid, so a Guid on the left gives _greaterResult
        /// against them.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, CalcValueError arg2)
            => _greaterResult;
        /// <summary>
        /// Mirror of the reference-against-Guid override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, Reference.IReference arg2)
            => _greaterResult;
        /// <summary>
        /// A lambda outranks a Guid; the lambda-on-the-left mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, RuntimeLambda arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a Guid against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the Guid.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference is ranked above the Guid without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Guid arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A DateTime is greater than everything up to Guid and less than EnhancedValue and every
        /// later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, DateTime arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// A date is not converted to a number, so any DateTime outranks any double, however early
        /// the date.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// A string holding a date is not parsed; a DateTime outranks every string.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the Guid-against-DateTime override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, Guid arg2) 
            => _greaterResult;
        /// <summary>
        /// EnhancedValue ranks directly above DateTime, so this gives _lessResult. The
        /// EnhancedValue-on-the-left mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, AppDefinedValue arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// A DateTime outranks a decimal, just as it outranks a double or an int.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, decimal arg2) 
            => _greaterResult;
        /// <summary>
        /// Error ranks below DateTime, so this gives _greaterResult. The error-against-DateTime
        /// mirror gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, CalcValueError arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, Reference.IReference arg2) 
            => _greaterResult;
        /// <summary>
        /// A lambda on the right outranks a DateTime.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a DateTime against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the DateTime.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the DateTime without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// An EnhancedValue is greater than everything up to DateTime and less than AppDefinedValue
        /// and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, EnhancedValue arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// The EnhancedValue is not unwrapped, so only its kind decides, and it outranks any
        /// double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, int arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// Guid ranks below EnhancedValue, so this gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, Guid arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, DateTime arg2) 
            => _greaterResult;
        /// <summary>
        /// AppDefinedValue ranks directly above EnhancedValue; the AppDefinedValue-on-the-left
        /// mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, AppDefinedValue arg2)
            => _lessResult;
        /// <summary>
        /// A list on the right outranks an EnhancedValue without being enumerated.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// An EnhancedValue outranks a decimal, as it does every numeric kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1,
            decimal arg2) => _greaterResult;
        /// <summary>
        /// An EnhancedValue against an error gives _greaterResult, because Error ranks much lower.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, CalcValueError arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, Reference.IReference arg2) 
            => _greaterResult;
        /// <summary>
        /// A lambda on the right outranks an EnhancedValue.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles an EnhancedValue against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the EnhancedValue.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the EnhancedValue without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1,
            IValueArrayRef arg2) => _lessResult;

        /// <summary>
        /// An AppDefinedValue is greater than everything up to EnhancedValue and less than a list
        /// and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, AppDefinedValue arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// An AppDefinedValue is not unwrapped; its kind alone puts it above a double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, int arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, bool arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, Guid arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, DateTime arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the EnhancedValue-against-AppDefinedValue override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, EnhancedValue arg2) 
            => _greaterResult;
        /// <summary>
        /// List ranks directly above AppDefinedValue; the list-on-the-left mirror gives
        /// _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        /// <summary>
        /// A byte array on the right also outranks an AppDefinedValue.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, byte[] arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1,
            decimal arg2) => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, CalcValueError arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, Reference.IReference arg2) 
            => _greaterResult;
        /// <summary>
        /// A lambda on the right outranks an AppDefinedValue.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles an AppDefinedValue against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the AppDefinedValue.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the AppDefinedValue without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A list of variants is greater than every scalar kind, and less than a byte array, a
        /// lambda and the array kinds.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// The list is not enumerated, so a list holding only the double 3.0 against the double 3.0
        /// gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// A list outranks a string whatever either one holds.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, bool arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Guid arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, DateTime arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, EnhancedValue arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of AppDefinedValue against a list, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, AppDefinedValue arg2) 
            => _greaterResult;
        /// <summary>
        /// ByteArray ranks directly above List; the byte-array-on-the-left mirror gives
        /// _greaterResult. An empty byte array still counts as the higher kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// A list outranks a decimal, as it does every numeric kind, without reading its elements.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, decimal arg2) 
            => _greaterResult;
        /// <summary>
        /// A list containing errors is not inspected, so it outranks a single error value.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, CalcValueError arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, Reference.IReference arg2) 
            => _greaterResult;
        /// <summary>
        /// Lambda ranks above List; the lambda-on-the-left mirror gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1,
            IValueArray arg2)
        {
            // Flag set: the list and the value array go to the base dispatcher together.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: a value array outranks a list, even though both hold several values.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the list without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A byte array is greater than everything up to a list, and less than a lambda and the
        /// array kinds.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, byte[] arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// The bytes are not read as a number, so a byte array outranks any double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// A byte array outranks a string, and neither one is decoded or converted.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// A byte array outranks a Guid even when it holds sixteen bytes, because only the kind is
        /// compared.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, Guid arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, DateTime arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, EnhancedValue arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, AppDefinedValue arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the list-against-byte-array override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, IEnumerable<Variant> valueList) 
            => _greaterResult;
        /// <summary>
        /// A byte array outranks a decimal, as it does every numeric kind.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, decimal arg2) 
            => _greaterResult;
        /// <summary>
        /// A byte array outranks an error.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, CalcValueError arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, Reference.IReference arg2) 
            => _greaterResult;
        /// <summary>
        /// Lambda ranks directly above ByteArray; the lambda-on-the-left mirror gives
        /// _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a byte array against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: a value array outranks a byte array of any length.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the byte array without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A decimal sits between int and string. It is greater than a special value, a double and
        /// an int, and less than everything else.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, decimal arg1, VariantTypeCode arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the double-against-decimal override: the decimal 0.5 against the double 1.5
        /// gives _greaterResult, because Decimal ranks above Double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, double arg2)
            => _greaterResult;
        /// <summary>
        /// Decimal also ranks above Int: the decimal 3 against the int 7 gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, int arg2)
            => _greaterResult;
        /// <summary>
        /// String ranks directly above Decimal; the string-against-decimal override returns the
        /// opposite, _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, string arg2) 
            => _lessResult;
        /// <summary>
        /// Bool ranks above Decimal, so a decimal against true or false gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, bool arg2)
            => _lessResult;
        /// <summary>
        /// Mirror of the Guid-against-decimal override, which gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, EnhancedValue arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, AppDefinedValue arg2)
            => _lessResult;
        /// <summary>
        /// A list on the right outranks a decimal without being enumerated.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, IEnumerable<Variant> valueList)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, byte[] arg2) 
            => _lessResult;
        /// <summary>
        /// Error ranks above Decimal; the error-against-decimal override gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, CalcValueError arg2)
            => _lessResult;
        /// <summary>
        /// Mirror of the reference-against-decimal override, which gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, Reference.IReference arg2)
            => _lessResult;
        /// <summary>
        /// A lambda outranks a decimal.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, RuntimeLambda arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a decimal against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the decimal.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the decimal without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// An error is greater than the numeric kinds, strings and bools, and less than a
        /// reference, a Guid and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, CalcValueError arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// An error on the left is ranked like any other kind: it outranks a double, so the result
        /// is _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the string-against-error override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, string arg2) 
            => _greaterResult;
        /// <summary>
        /// Error ranks directly above Bool.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// Guid ranks above Error, with Reference between them; the Guid-against-error override
        /// gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, EnhancedValue arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, AppDefinedValue arg2) 
            => _lessResult;
        /// <summary>
        /// A list on the right outranks an error without being enumerated.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, IEnumerable<Variant> valueList) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, byte[] arg2) 
            => _lessResult;
        /// <summary>
        /// A decimal ranks below an error, so this returns _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, decimal arg2) 
            => _greaterResult;
        /// <summary>
        /// Reference ranks directly above Error; the reference-against-error override gives
        /// _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, Reference.IReference arg2) 
            => _lessResult;
        /// <summary>
        /// A lambda outranks an error.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1,
            IValueArray arg2)
        {
            // Flag set: the base dispatcher handles an error against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the error.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks the error without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A reference is greater than the numeric kinds, strings, bools and errors, and less than
        /// a Guid and every later kind.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, Reference.IReference arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// The reference is not resolved, so whatever it points at, it outranks a double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, double arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, int arg2) 
            => _greaterResult;
        /// <summary>
        /// A reference outranks any string.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, string arg2) 
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, bool arg2) 
            => _greaterResult;
        /// <summary>
        /// Mirror of the Guid-against-reference override, which gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, Guid arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, DateTime arg2) 
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, EnhancedValue arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, AppDefinedValue arg2) 
            => _lessResult;
        /// <summary>
        /// A list outranks a reference, and neither one is read.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, IEnumerable<Variant> valueList)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, byte[] arg2)
            => _lessResult;
        /// <summary>
        /// Mirror of the decimal-against-reference override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1,
            decimal arg2) => _greaterResult;
        /// <summary>
        /// Mirror of the error-against-reference override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1,
            CalcValueError arg2) => _greaterResult;
        /// <summary>
        /// A lambda outranks a reference.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, RuntimeLambda arg2)
            => _lessResult;
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1,
            IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a reference against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array outranks the reference, whatever the reference points at.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }

        /// <summary>
        /// An array reference outranks a plain reference without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1,
            IValueArrayRef arg2)
            => _lessResult;

        /// <summary>
        /// A lambda is greater than every scalar kind, lists and byte arrays, and less than the
        /// three array kinds.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, RuntimeLambda arg1, VariantTypeCode arg2)
        => _greaterResult;
        /// <summary>
        /// The lambda is never invoked, so its result plays no part, and it outranks any double.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, double arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, int arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, string arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, bool arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, Guid arg2)
        => _greaterResult;
        /// <summary>
        /// A lambda outranks a DateTime.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, DateTime arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, EnhancedValue arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, AppDefinedValue arg2)
            => _greaterResult;
        /// <summary>
        /// Mirror of the list-against-lambda override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, IEnumerable<Variant> valueList)
        => _greaterResult;
        /// <summary>
        /// Mirror of the byte-array-against-lambda override, which gives _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, byte[] arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1,
            decimal arg2) => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, CalcValueError arg2)
            => _greaterResult;
        /// <summary>
        /// A lambda outranks a reference; neither is evaluated or resolved.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, Reference.IReference arg2)
        => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, IValueArray arg2)
        {
            // Flag set: the base dispatcher handles a lambda against a value array.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: a value array outranks a lambda.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1,
            ICellDataArray arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _lessResult;
        }
        /// <summary>
        /// An array reference outranks a lambda without the flag test.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1,
            IValueArrayRef arg2) => _lessResult;

        /// <summary>
        /// With an IValueArray on the left and elementwise off, it outranks every non-array kind.
        /// Against ICellDataArray and IValueArrayRef it gives _lessResult. With elementwise on, the
        /// base dispatcher decides instead.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, IValueArray arg1, VariantTypeCode arg2)
        {
            // The flag case calls base.VisitSpecial rather than base.Visit, so the special code
            // stays on the right for the base dispatcher.
            if (_elementwiseArray)
                return base.VisitSpecial(context, arg1, arg2);

            // Flag clear: any value array, empty included, outranks a special code.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, double arg2)
        {
            // Flag set: the base dispatcher decides for the array and the double.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: a one-element array holding 1.0 against the double 1.0 gives
            // _greaterResult, because only kinds are compared.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, int arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, string arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, bool arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, Guid arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, DateTime arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, EnhancedValue arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, AppDefinedValue arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IEnumerable<Variant> valueList)
        {
            // When the flag is set, the list is passed on as valueList, in the same argument
            // position.
            if (_elementwiseArray)
                return base.Visit(context, arg1, valueList);

            // Flag clear: the value array outranks the list.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, byte[] arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, decimal arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, CalcValueError arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, Reference.IReference arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, RuntimeLambda arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the value array outranks the lambda.
            return _greaterResult;
        }
        /// <summary>
        /// CellDataArray ranks above ValueArray, so without elementwise this side gives
        /// _lessResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, ICellDataArray arg2)
        {
            // Flag set: two different array kinds go to the base dispatcher, unlike the
            // array-reference pairings with scalars.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the value array ranks below a cell-data array.
            return _lessResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IValueArrayRef arg2)
        {
            // The flag test applies here because the left operand is a value array, and the
            // array-reference-on-the-left mirror tests it too.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: ValueArrayRef ranks highest, so this gives _lessResult.
            return _lessResult;
        }
        /// <summary>
        /// With an ICellDataArray on the left and elementwise off, it outranks everything except
        /// IValueArrayRef.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, ICellDataArray arg1,
            VariantTypeCode arg2)
        {
            // As with value arrays, the special code stays on the right when the base dispatcher
            // decides.
            if (_elementwiseArray)
                return base.VisitSpecial(context, arg1, arg2);

            // Flag clear: a cell-data array of any size outranks a special code.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, double arg2)
        {
            // Flag set: the base dispatcher decides for the cell-data array and the double.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the cell-data array outranks the double.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, int arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, string arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, bool arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, Guid arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, DateTime arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            EnhancedValue arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            AppDefinedValue arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            IEnumerable<Variant> valueList)
        {
            // When the flag is set, the list is passed on in the same argument position.
            if (_elementwiseArray)
                return base.Visit(context, arg1, valueList);

            // Flag clear: the cell-data array outranks the list.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, byte[] arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            decimal arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, CalcValueError arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            Reference.IReference arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            RuntimeLambda arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the cell-data array outranks the lambda.
            return _greaterResult;
        }
        /// <summary>
        /// The mirror of the IValueArray-against-ICellDataArray pairing: without elementwise, this
        /// side gives _greaterResult.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            IValueArray arg2)
        {
            // Flag set: the base dispatcher decides, as in the mirror with the value array on the
            // left.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            return _greaterResult;
        }
        /// <summary>
        /// An array reference still ranks higher here. The elementwise flag is checked because the
        /// left operand is a cell-data array.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1,
            IValueArrayRef arg2)
        {
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: only ValueArrayRef ranks above CellDataArray, so this is the one
            // cell-data pairing that gives _lessResult.
            return _lessResult;
        }

        /// <summary>
        /// An array reference on the left is always greater against scalars, lists, byte arrays and
        /// lambdas, whatever _elementwiseArray is set to.
        /// </summary>
        public override TResult VisitSpecial(IRuntimeFunctionContext context, IValueArrayRef arg1, VariantTypeCode arg2)
            => _greaterResult;
        /// <summary>
        /// Mirror of the double-against-array-reference override. Neither one tests the flag, so
        /// the pair stays consistent in both modes.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, double arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, int arg2)
            => _greaterResult;
        /// <summary>
        /// An array reference outranks a string in both modes.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, string arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, bool arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, Guid arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, DateTime arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            EnhancedValue arg2) => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            AppDefinedValue arg2)
            => _greaterResult;
        /// <summary>
        /// The list is not enumerated, and the array reference outranks it.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            IEnumerable<Variant> valueList)
            => _greaterResult;
        /// <summary>
        /// An array reference outranks a byte array of any length.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, byte[] arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            decimal arg2) => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, CalcValueError arg2)
            => _greaterResult;
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            Reference.IReference arg2) => _greaterResult;
        /// <summary>
        /// An array reference outranks a lambda.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, RuntimeLambda arg2)
            => _greaterResult;
        /// <summary>
        /// Only the pairings with IValueArray or ICellDataArray on the right consult
        /// _elementwiseArray. Without it, the array reference ranks higher.
        /// </summary>
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            IValueArray arg2)
        {
            // Flag set: the base dispatcher decides, as in the value-array-against-array-reference
            // mirror.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array reference outranks the value array.
            return _greaterResult;
        }
        public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1,
            ICellDataArray arg2)
        {
            // Flag set: the base dispatcher decides, matching the
            // cell-data-against-array-reference mirror.
            if (_elementwiseArray)
                return base.Visit(context, arg1, arg2);

            // Flag clear: the array reference outranks the cell-data array, which pairs the two
            // highest kinds in the whole rank.
            return _greaterResult;
        }
    }
}
