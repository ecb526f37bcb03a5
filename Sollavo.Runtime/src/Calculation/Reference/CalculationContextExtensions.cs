/*
 * Extension methods that turn formula values into concrete results for calculation code. They
 * redirect cell slots holding enhanced values to their effective target, follow references and
 * value-array references down to plain values, and convert those values to numbers, strings,
 * arrays, matrices, sequences and other types. Most single-value helpers report failure through a
 * caller-owned ref bool gotError rather than by throwing, and return a fallback such as false,
 * 0.0, string.Empty, null or an empty sequence. The typed resolvers loop, deep-resolving
 * references until a supported type appears. The converters deep-resolve once and then hand the
 * value to RuntimeValueProxy.Proxy. The sequence converters are lazy iterators, and the double
 * helpers wrap caller-supplied functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Reference
{
    /// <summary>
    /// Holds no fields of its own; every method works only on its arguments and on
    /// RuntimeValueProxy.Proxy, so the helpers can be called in any order.
    /// </summary>
    public static class CalculationContextExtensions
    {
        /// <summary>
        /// This should be called before performing any operation that applies to a value slot.
        /// It follows special rules that may mean a different value slot should be considered
        /// "effective".
        /// 
        /// Presently, this just checks to see if this is an Enhanced Value, and if so will
        /// return the "editable" value, if available.
        /// </summary>
        public static ICellData ResolveEffectiveSlot(this ICellData slot, ICanResolveReferences resolver)
        {
            // A null slot value is allowed: the null-conditional below makes the type test false,
            // so the slot comes back unchanged.
            Variant slotValue = slot.Value;

            if (slotValue?.GetValueType() == VariantTypeInfo.EnhancedValue)
            {
                // Reads the field named "Reflected" from the enhanced value; the content of that
                // field chooses which slot is effective.
                Variant field =
                    GetEnhancedDataFieldVisitor.GetField(RuntimeValueProxy.Create("Reflected"), slotValue);
                // With no such field, the enhanced value is treated like any plain value and its
                // own slot stays effective.
                if (field == null)
                {
                    return slot;
                }

                // Only a reference or a value-array reference can redirect; in each case the
                // target slot is returned instead of the slot passed in.
                switch (field.GetValueType())
                {
                    case VariantTypeInfo.Reference:
                        // The reference is resolved through the resolver's ReferenceResolver to
                        // the cell data it names.
                        if (resolver.ReferenceResolver.TryResolveToCellData(field.ActualValue<IReference>(), out var cellData))
                        {
                            return cellData;
                        }

                        break;

                    case VariantTypeInfo.ValueArrayRef:
                        // A value-array reference is followed through its chain of references to
                        // the slot that holds the data.
                        if (field.ActualValue<IValueArrayRef>().TryFollowRefsToDataSlot(out var arrayData))
                        {
                            return arrayData;
                        }

                        break;
                }

                // Reached when the field has any other type, or when either resolution above
                // fails; callers get an InvalidOperationException rather than a fallback slot.
                throw new InvalidOperationException("How did we get here?");
            }

            return slot;
        }

        /// <summary>
        /// Reports the override state of the effective slot, so for an enhanced value it is the
        /// target slot's flag that counts.
        /// </summary>
        public static bool UserIsOverridden(this ICellData slot, ICanResolveReferences resolver, Variant value)
        {
            slot = ResolveEffectiveSlot(slot, resolver);
            return slot.IsOverridden();
        }

        /// <summary>
        /// Clears the override on the effective slot, which is not necessarily the slot passed in.
        /// </summary>
        public static void UserClearOverride(this ICellData slot, ICanResolveReferences resolver)
        {
            slot = ResolveEffectiveSlot(slot, resolver);
            slot.ClearOverride();
        }

        /// <summary>
        /// Writes the new value into the effective slot; when an enhanced value redirects, the
        /// target slot changes and this method leaves the original slot untouched.
        /// </summary>
        public static void UserEnterValue(this ICellData slot, ICanResolveReferences resolver, Variant newValue)
        {
            slot = ResolveEffectiveSlot(slot, resolver);
            slot.Value = newValue;
        }

        #region Deep Resolve to Value

        /// <summary>
        /// If value is a simple reference, look up the reference and return the original value.
        ///
        /// If value is an array reference, return the values array.
        ///
        /// Otherwise, return value unaltered.
        /// </summary>
        public static Variant DeepResolveToValue(this ICanResolveReferences context, Variant value)
        {
            // All work is done by DeepResolveToValueVisitor; the typed resolvers and converters
            // below call this to strip references before they test or convert a value.
            return DeepResolveToValueVisitor.Resolve(context, value);
        }

        #endregion


        #region Shallow Resolve to Value

        public static Variant ShallowResolveToValue(this ICanResolveReferences context, Variant value)
        {
            // Delegates to ShallowResolveToValueVisitor; nothing else in this class calls it.
            return ShallowResolveToValueVisitor.Resolve(context, value);
        }

        #endregion


        #region Resolve To Various Useful Things

        /// <summary>
        /// gotError should be false on entry. The loop runs until the value is a Boolean,
        /// deep-resolving Reference and ValueArrayRef values on each pass; any other type sets
        /// gotError and false is returned. If gotError is already true on entry, the loop stops
        /// after one pass even when a reference was just resolved.
        /// </summary>
        public static bool ResolveToBool(this ICanResolveReferences context, Variant value, ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    // Unfortunately, we can't just use the static .CanBe to check here -
                    // it unwraps value.ActualValue, which we do not want to do.
                    // In this case, it must be a bool to resolve.
                    case VariantTypeInfo.Boolean:
                        return value.ActualValue<bool>();

                    case VariantTypeInfo.Reference:
                    case VariantTypeInfo.ValueArrayRef:

                        // The referenced value is deep-resolved and its type is tested again on
                        // the next pass.
                        value = context.DeepResolveToValue(value);
                        continue;

                    default:

                        // Numbers, strings and every other type count as errors here;
                        // ResolveAndConvertToBool is the converting alternative.
                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return false;
        }


        /// <summary>
        /// Same loop as ResolveToBool, but only AppDefined values are accepted; on failure gotError
        /// is set and default(AppDefinedValue) is returned.
        /// </summary>
        public static AppDefinedValue ResolveToAppDefinedValue(this ICanResolveReferences context, Variant value,
            ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    case VariantTypeInfo.AppDefined:
                        return value.ActualValue<AppDefinedValue>();

                    case VariantTypeInfo.Reference:
                    case VariantTypeInfo.ValueArrayRef:

                        value = context.DeepResolveToValue(value);
                        continue;

                    default:

                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return default(AppDefinedValue);
        }

        /// <summary>
        /// Same loop, accepting only String values; numbers are not formatted here, and on failure
        /// the caller gets string.Empty with gotError set.
        /// </summary>
        public static string ResolveToString(this ICanResolveReferences context, Variant value, ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    // Unfortunately, we can't just use the static .CanBe to check here -
                    // it unwraps value.ActualValue, which we do not want to do.
                    //
                    // In this case, it must be a string to resolve.
                    case VariantTypeInfo.String:
                        return value.ActualValue<string>();

                    case VariantTypeInfo.Reference:
                    case VariantTypeInfo.ValueArrayRef:

                        value = context.DeepResolveToValue(value);
                        continue;

                    default:

                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return string.Empty;
        }

        /// <summary>
        /// Double is returned as is and Int32 is widened, so an Int32 5 gives 5.0; references are
        /// deep-resolved and retried. A Boolean true gives 1.0, but false is an error and returns
        /// 0.0 with gotError set, which a caller cannot tell from a real zero without checking the
        /// flag.
        /// </summary>
        public static double ResolveToNumber(this ICanResolveReferences context, Variant value, ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    case VariantTypeInfo.Double:
                        return value.ActualValue<double>();

                    case VariantTypeInfo.Int32:
                        return value.ActualValue<int>();

                    case VariantTypeInfo.Reference:
                    case VariantTypeInfo.ValueArrayRef:

                        // Value type was incorrect as reference or value array ref, so
                        // we try to deep-resolve it to an actual value and convert that
                        // to a number.
                        value = context.DeepResolveToValue(value);
                        continue;

                    case VariantTypeInfo.Boolean:

                        // A true bool resolves to 1; false is treated as an error.
                        if (value.ActualValue<bool>())
                        {
                            return 1.0;
                        }

                        gotError = true;
                        continue;

                    default:

                        // Value type was not anything we can convert to a number.
                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return 0.0;
        }

        /// <summary>
        /// Returns the array behind a ValueArray, or the ValueArray of a CellDataArray. References
        /// are deep-resolved and retried; any other type, including a single number, sets gotError
        /// and returns null.
        /// </summary>
        public static IValueArray ResolveToArray(this ICanResolveReferences context, Variant value, ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    case VariantTypeInfo.ValueArray:
                        return value.ActualValue<IValueArray>();

                    case VariantTypeInfo.CellDataArray:
                        return value.ActualValue<ICellDataArray>().ValueArray;

                    case VariantTypeInfo.Reference:
                    case VariantTypeInfo.ValueArrayRef:

                        // Value type was incorrect as reference or value array ref, so
                        // we try to deep-resolve it to an actual value and convert that
                        // to an array.
                        value = context.DeepResolveToValue(value);
                        continue;

                    default:

                        // Value type was not anything we can convert to an array.
                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return null;
        }

        /// <summary>
        /// Unlike the resolvers above, a plain Reference is not deep-resolved: it goes straight to
        /// TryResolveToMatrix, so a range reference keeps its shape as a matrix. Only ValueArrayRef
        /// takes the deep-resolve path.
        /// </summary>
        public static IMatrix<Variant> ResolveToMatrix(this ICanResolveReferences context, Variant value,
            ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    case VariantTypeInfo.Reference:

                        if (context.ReferenceResolver.TryResolveToMatrix(value.ActualValue<IReference>(), out var matrix))
                        {
                            return matrix;
                        }

                        // A reference that the resolver cannot turn into a matrix is an error; it
                        // is not retried as a single value.
                        gotError = true;
                        continue;


                    case VariantTypeInfo.ValueArray:
                        // Value arrays serve as matrices directly, since IValueArray is itself an
                        // IMatrix<Variant>.
                        return value.ActualValue<IValueArray>();

                    case VariantTypeInfo.CellDataArray:
                        return value.ActualValue<ICellDataArray>().ValueArray;

                    case VariantTypeInfo.ValueArrayRef:

                        // Value type was a value array ref, so we try to deep-resolve
                        // it to an actual value and convert that to a matrix.
                        value = context.DeepResolveToValue(value);
                        continue;

                    default:

                        // Value type was not anything we can convert to a matrix.
                        gotError = true;
                        continue;
                }
            } while (!gotError);

            return null;
        }

        /// <summary>
        /// A Reference resolves through TryResolveToEnumerable, and a failure sets gotError and
        /// gives an empty sequence; a ValueArrayRef is deep-resolved first. Any other value,
        /// including an error value or a whole ValueArray, comes back as a one-item sequence, so a
        /// literal 3 yields a sequence holding just 3.
        /// </summary>
        static IEnumerable<Variant> ResolveToEnumerable(this ICanResolveReferences context, Variant value,
            ref bool gotError)
        {
            do
            {
                switch (value.GetValueType())
                {
                    case VariantTypeInfo.Reference:

                        if (context.ReferenceResolver.TryResolveToEnumerable(value.ActualValue<IReference>(),
                            out var items))
                        {
                            return items;
                        }

                        gotError = true;
                        continue;

                    case VariantTypeInfo.ValueArrayRef:

                        // Value type was a value array ref, so we try to deep-resolve
                        // it to an actual value.
                        value = context.DeepResolveToValue(value);
                        continue;

                    default:
                        return new[] {value};
                }
            } while (!gotError);

            return Enumerable.Empty<Variant>();
        }

        /// <summary>
        /// This overload handles only references: a non-reference value returns an empty sequence
        /// with gotError unchanged, so callers see success with no items. missingItemHandling is
        /// passed through to the resolver, and each item carries its matrix position.
        /// </summary>
        static IEnumerable<IItemWithMatrixPos<Variant>> ResolveToEnumerable(this ICanResolveReferences context,
            Variant value, ref bool gotError, MissingItemHandling missingItemHandling)
        {
            if (value.GetValueType() == VariantTypeInfo.Reference)
            {
                if (context.ReferenceResolver.TryResolveToEnumerable(value.ActualValue<IReference>(),
                    missingItemHandling, out var items))
                {
                    return items;
                }

                gotError = true;
            }

            return Enumerable.Empty<IItemWithMatrixPos<Variant>>();
        }

        /// <summary>
        /// Turns the ref-flag overload into a Result; the flag starts false here, so only the
        /// resolution itself can set it, and on failure the items are dropped in favour of a fixed
        /// message.
        /// </summary>
        public static Result<IEnumerable<Variant>> ResolveToEnumerable(this ICanResolveReferences context,
            Variant value)
        {
            var wasError = false;
            var values = ResolveToEnumerable(context, value, ref wasError);
            if (wasError)
            {
                return Result.Failure<IEnumerable<Variant>>(
                    "ResolveToEnumerable method call resulted in an error during execution.");
            }

            return Result.Success(values);
        }

        /// <summary>
        /// The positioned overload is wrapped the same way, so a non-reference input yields a
        /// successful, empty result rather than a failure.
        /// </summary>
        public static Result<IEnumerable<IItemWithMatrixPos<Variant>>> ResolveToEnumerable(
            this ICanResolveReferences context, Variant value, MissingItemHandling missingItemHandling)
        {
            var wasError = false;
            var values = ResolveToEnumerable(context, value, ref wasError, missingItemHandling);
            if (wasError)
            {
                return Result.Failure<IEnumerable<IItemWithMatrixPos<Variant>>>(
                    "ResolveToEnumerable method call resulted in an error during execution.");
            }

            return Result.Success(values);
        }

        #endregion


        #region Reference helpers

        /// <summary>
        /// Used by functions to pick out a reference argument from the arguments list
        /// and return it.
        /// </summary>
        static IReference ExtractReferenceArgument(this ICanResolveReferences context, int numArguments,
            IList<Variant> arguments, int argumentIndex, ref bool gotError)
        {
            IReference refValue = null;

            // The bound comes from numArguments, not from arguments.Count; an index at or past
            // numArguments sets gotError and leaves the result null.
            if (argumentIndex < numArguments)
            {
                refValue = arguments[argumentIndex].ActualValue<IReference>();
            }
            else
            {
                gotError = true;
            }

            return refValue;
        }

        /// <summary>
        /// The as cast returns null when the argument is a reference but not a matrix range
        /// reference, and gotError is left unchanged in that case, so callers must check for null
        /// as well as the flag.
        /// </summary>
        public static IMatrixRangeReference ExtractMatrixRangeReferenceArgument(this ICanResolveReferences context,
            int numArguments, IList<Variant> arguments, int argumentIndex, ref bool gotError)
        {
            return context.ExtractReferenceArgument(numArguments, arguments, argumentIndex, ref gotError) as
                IMatrixRangeReference;
        }

        #endregion


        #region Specialized converters - replacing the old generic conversions

        #region Convert to Double

        /// <summary>
        /// Deep-resolves first so that the conversion sees the referenced value rather than the
        /// reference; ConvertToDouble decides which types are accepted and sets gotError on
        /// failure.
        /// </summary>
        public static double ResolveAndConvertToDouble(this ICanResolveReferences context, Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToDouble(input, ref gotError);
        }

        #endregion


        #region Convert to byte[]

        /// <summary>
        /// Same resolve-then-convert pattern, producing a byte array through the proxy.
        /// </summary>
        public static byte[] ResolveAndConvertToByteArray(this ICanResolveReferences context, Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToByteArray(input, ref gotError);
        }

        #endregion


        #region VariantTypeInfo

        /// <summary>
        /// Resolves first, then lets the proxy turn the value into a list of values; how arrays are
        /// flattened is left to ConvertToValueList.
        /// </summary>
        public static IEnumerable<Variant> ResolveAndConvertToValueList(this ICanResolveReferences context,
            Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToValueList(input, ref gotError);
        }

        #endregion


        #region Quick helpers used by runtime functions

        #region Single values

        /// <summary>
        /// Convenience form for function code. It hides the error flag and returns defaultValue on
        /// failure, so with the default of 0 an unconvertible argument and a real 0 look the same.
        /// It calls the ref-flag overload, so an IRuntimeFunctionContext is used here as an
        /// ICanResolveReferences.
        /// </summary>
        public static double ResolveAndConvertToDouble(this IRuntimeFunctionContext context, Variant value,
            double defaultValue = 0)
        {
            var gotError = false;
            var number = ResolveAndConvertToDouble(context, value, ref gotError);
            return gotError ? defaultValue : number;
        }

        #endregion

        #endregion


        #region Single values

        /// <summary>
        /// Resolve-then-convert to Int32; how fractional numbers are handled is left to the proxy's
        /// ConvertToInt32.
        /// </summary>
        public static int ResolveAndConvertToInt32(this ICanResolveReferences context, Variant input, ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToInt32(input, ref gotError);
        }

        /// <summary>
        /// Unlike ResolveToBool, this passes the resolved value to ConvertToBool, so non-Boolean
        /// types can succeed if the proxy accepts them.
        /// </summary>
        public static bool ResolveAndConvertToBool(this ICanResolveReferences context, Variant input, ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToBool(input, ref gotError);
        }

        public static string ResolveAndConvertToString(this ICanResolveReferences context, Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);

            // An error value marks failure before conversion, whatever ConvertToString makes of
            // it; the converted string is still returned.
            if (input.IsError())
            {
                gotError = true;
            }

            return RuntimeValueProxy.Proxy.ConvertToString(input, ref gotError);
        }

        /// <summary>
        /// Resolve-then-convert to DateTime through the proxy; a failure is reported only through
        /// gotError.
        /// </summary>
        public static DateTime ResolveAndConvertToDateTime(this ICanResolveReferences context, Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToDateTime(input, ref gotError);
        }

        /// <summary>
        /// Same pattern for Guid; the fallback on failure is whatever ConvertToGuid returns.
        /// </summary>
        public static Guid ResolveAndConvertToGuid(this ICanResolveReferences context, Variant input, ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToGuid(input, ref gotError);
        }

        /// <summary>
        /// Same pattern for decimal, converted by the proxy after deep resolution.
        /// </summary>
        public static decimal ResolveAndConvertToDecimal(this ICanResolveReferences context, Variant input,
            ref bool gotError)
        {
            input = context.DeepResolveToValue(input);
            return RuntimeValueProxy.Proxy.ConvertToDecimal(input, ref gotError);
        }

        #endregion


        #region Resolve (as needed)

        /// <summary>
        /// Lazy iterator: nothing is resolved or converted, and no exception is thrown, until the
        /// caller enumerates the result, and enumerating twice repeats the work. Each item gets its
        /// own fresh error flag, so one failure does not spill into later items.
        /// </summary>
        private static IEnumerable<TResult> ResolveAndConvert<TResult>(this ICanResolveReferences context,
            VariantConversionFunc<Variant, TResult> conversion, VariantConversionErrors errorHandling,
            IEnumerable<Variant> values)
        {
            foreach (var originalValue in values)
            {
                var gotError = false;
                var value = context.DeepResolveToValue(originalValue);

                var result = conversion(value, ref gotError);
                if (gotError)
                {
                    switch (errorHandling)
                    {
                        // Skip drops the item, so the output can be shorter than the input.
                        case VariantConversionErrors.Skip:
                            continue;

                        case VariantConversionErrors.Throw:
                            // The exception carries the item as it was before resolution, not the
                            // resolved value.
                            throw new ArgumentOutOfRangeException(nameof(values), originalValue, "Cannot convert value");

                        case VariantConversionErrors.UseDefault:
                            // UseDefault keeps positions aligned by yielding 0 for numbers, false
                            // for Booleans and null for strings.
                            yield return default(TResult);
                            continue;

                        // Any other choice, such as Reject, throws here during enumeration, on the
                        // first item that fails.
                        default:
                            throw new ArgumentOutOfRangeException(nameof(errorHandling));
                    }
                }

                yield return result;
            }
        }

        /// <summary>
        /// Lazy like the overload above: onError runs once for each failing item, at the moment
        /// enumeration reaches it, and that item is left out. Example: for inputs 1, "x", 3
        /// converted to doubles, if the middle item fails to convert, the output is 1, 3 and
        /// onError is called once.
        /// </summary>
        private static IEnumerable<TResult> ResolveAndConvert<TResult>(this ICanResolveReferences context,
            VariantConversionFunc<Variant, TResult> conversion, IEnumerable<Variant> values, Action onError)
        {
            foreach (var originalValue in values)
            {
                var gotError = false;
                var value = context.DeepResolveToValue(originalValue);

                var result = conversion(value, ref gotError);
                if (gotError)
                {
                    onError();
                    continue;
                }

                yield return result;
            }
        }


        /// <summary>
        /// Each wrapper passes a proxy conversion method as the VariantConversionFunc, so every
        /// item is deep-resolved and then converted just like the single-value converters.
        /// </summary>
        public static IEnumerable<string> ResolveAndConvertToStrings(this ICanResolveReferences context,
            IEnumerable<Variant> values, Action onError)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToString, values, onError);
        }


        public static IEnumerable<int> ResolveAndConvertToIntegers<TValue>(this ICanResolveReferences context,
            IEnumerable<Variant> values, Action onError)
            where TValue : class
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToInt32, values, onError);
        }

        public static IEnumerable<bool> ResolveAndConvertToBooleans<TValue>(this ICanResolveReferences context,
            IEnumerable<Variant> values, Action onError)
            where TValue : class
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToBool, values, onError);
        }


        public static IEnumerable<double> ResolveAndConvertToDoubles(this ICanResolveReferences context,
            IEnumerable<Variant> values, Action onError)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToDouble, values, onError);
        }


        /// <summary>
        /// These overloads take a VariantConversionErrors policy instead of a callback; only Skip,
        /// Throw and UseDefault are handled, and any other choice throws during enumeration.
        /// </summary>
        public static IEnumerable<string> ResolveAndConvertToStrings(this ICanResolveReferences context,
            VariantConversionErrors errorHandling, IEnumerable<Variant> values)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToString, errorHandling, values);
        }


        public static IEnumerable<int> ResolveAndConvertToIntegers(this ICanResolveReferences context,
            VariantConversionErrors errorHandling, IEnumerable<Variant> values)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToInt32, errorHandling, values);
        }

        public static IEnumerable<bool> ResolveAndConvertToBooleans(this ICanResolveReferences context,
            VariantConversionErrors errorHandling, IEnumerable<Variant> values)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToBool, errorHandling, values);
        }


        public static IEnumerable<double> ResolveAndConvertToDoubles(this ICanResolveReferences context,
            VariantConversionErrors errorHandling, IEnumerable<Variant> values)
        {
            return context.ResolveAndConvert(RuntimeValueProxy.Proxy.ConvertToDouble, errorHandling, values);
        }


        #region UnOp and BinOpHelpers

        /// <summary>
        /// Used for commonly occurring patterns of Resolve then Convert.Double.
        /// 
        /// Checks the conversion, handling appropriately if the conversion of the result
        /// fails, etc.
        /// 
        /// This allows for simple high-performance funcs to be written to do conversion
        /// calculations.
        /// </summary>
        public static Variant UnaryOpDouble(this ICanResolveReferences context, VariantConversionErrors errorHandling,
            Variant arg, Func<double, double> func)
        {
            // First workout the arguments values

            var gotError = false;
            // The argument is deep-resolved before it is converted, so a reference to a number
            // works like the number itself.
            var number = ResolveAndConvertToDouble(context, arg, ref gotError);
            if (gotError)
            {
                // Reject turns a bad argument into an InvalidValue error result without calling
                // func, and UseDefault calls func with 0.0; other choices raise
                // InvalidOperationException. Example: with func x => x + 1 and an unconvertible
                // argument, UseDefault returns 1.0.
                switch (errorHandling)
                {
                    // First, we prepare the outcome where given arguments do not conform to required
                    // conversions. We need to decide whether we reject, throw, or use a default value.
                    case VariantConversionErrors.Reject:

                        return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);

                    case VariantConversionErrors.UseDefault:

                        number = default(double);
                        break;

                    default:
                        throw new InvalidOperationException("Bad error handling choice for UnaryOpDouble");
                }
            }

            // Only conversion failures are handled; the result of func is wrapped as a value
            // without further checks here.
            return RuntimeValueProxy.Proxy.CreateValue(func(number));
        }

        /// <summary>
        /// The arguments are converted in order, arg1 first; under Reject a bad arg1 returns the
        /// error before arg2 is resolved at all. Example: with func (a, b) =&gt; a / b, an
        /// unconvertible arg1 and UseDefault, the result is 0 / b.
        /// </summary>
        public static Variant BinaryOpDouble(this ICanResolveReferences context, VariantConversionErrors errorHandling,
            Variant arg1, Variant arg2, Func<double, double, double> func)
        {
            // First workout the arguments values

            var gotError = false;
            var number1 = ResolveAndConvertToDouble(context, arg1, ref gotError);
            if (gotError)
            {
                switch (errorHandling)
                {
                    // First, we prepare the outcome where given arguments do not conform to required
                    // conversions. We need to decide whether we reject, throw, or use a default value.
                    case VariantConversionErrors.Reject:

                        return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);

                    case VariantConversionErrors.UseDefault:

                        number1 = default(double);
                        break;

                    default:
                        throw new InvalidOperationException("Bad error handling choice for BinaryOpDouble");
                }
            }

            // The flag must be reset: after arg1 has fallen back to its default it is still true,
            // and without the reset the check below could treat a valid arg2 as failed.
            gotError = false;
            var number2 = ResolveAndConvertToDouble(context, arg2, ref gotError);
            if (gotError)
            {
                switch (errorHandling)
                {
                    // First, we prepare the outcome where given arguments do not conform to required
                    // conversions. We need to decide whether we reject, throw, or use a default value.
                    case VariantConversionErrors.Reject:

                        return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);

                    case VariantConversionErrors.UseDefault:

                        number2 = default(double);
                        break;

                    default:
                        throw new InvalidOperationException("Bad error handling choice for BinaryOpDouble");
                }
            }

            // func only runs once both arguments have a number, either converted or substituted by
            // UseDefault.
            return RuntimeValueProxy.Proxy.CreateValue(func(number1, number2));
        }

        #endregion


        #endregion

        #endregion
    }
}
