/*
 * Converts a runtime Variant into an ISlice, or null when the value cannot serve as one. Create
 * passes the value and one shared instance to RuntimeValueProxy.Accept, which calls back the Visit
 * overload matching the value's kind. Numbers are truncated to an int and strings are parsed into
 * a one-element list, both then going to Slice.Create. Slice-range values yield start, end and
 * step integers, and plain lists are passed through. Lambdas, match lists and expression-type
 * values go to Slice.CreateLambda.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public class ConvertToSliceVisitor : IRuntimeValueVisitor<UnusedType, ISlice>
    {
        /// <summary>
        /// The visitor holds no instance fields, so Create reuses this one object for every
        /// conversion.
        /// </summary>
        private static readonly IRuntimeValueVisitor<UnusedType, ISlice> _singleton = new ConvertToSliceVisitor();

        public static ISlice Create(Variant value)
        {
            return RuntimeValueProxy.Accept(default(UnusedType), value, _singleton);
        }

        /// <summary>
        /// Every special type code gives null, so such values produce no slice.
        /// </summary>
        public ISlice VisitSpecial(UnusedType context, VariantTypeCode specialType)
        {
            return null;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
        /// </summary>
        public ISlice Visit(UnusedType context, double value)
        {
            return Slice.Create((int)value);
        }

        public ISlice Visit(UnusedType context, int value)
        {
            return Slice.Create(value);
        }

        public ISlice Visit(UnusedType context, string value)
        {
            // bit of a hack here, there is a scenario where the
            //  user has typed a single digit number as the slice value
            //  and it has come over as a string rather than number

            var parsed = RuntimeValueProxy.Proxy.CreateValue(value);
            // The parsed value goes through the list overload of Slice.Create rather than the int
            // overload.
            return Slice.Create(new[] { parsed });
        }

        public ISlice Visit(UnusedType context, bool value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, Guid value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, DateTime value)
        {
            return null;
        }

        /// <summary>
        /// Unwraps the inner value and dispatches again, so an enhanced number converts like the
        /// bare number.
        /// </summary>
        public ISlice Visit(UnusedType context, EnhancedValue value)
        {
            return RuntimeValueProxy.Accept(context, value.Value, this);
        }

        public ISlice Visit(UnusedType context, AppDefinedValue sliceRange)
        {
            switch (sliceRange.AppTypeNum)
            {
                case RuntimeAppDefinedValue.SliceRange:
                    // Only a list of two or three elements qualifies, with the step defaulting to
                    // 1, so [1, 10] gives Slice.Create(1, 10, 1).
                    if (sliceRange.Value.IsValueList)
                    {
                        var elements = sliceRange.Value.ActualValue<IEnumerable<Variant>>().ToList();
                        if (elements.Count >= 2 && elements.Count <= 3)
                        {
                            // The flag is shared by reference across all three conversions, so a
                            // failure in any one of them makes the range yield null.
                            bool convertError = false;
                            int startInt = RuntimeValueProxy.Proxy.ConvertToInt32(elements[0], ref convertError);
                            int endInt = RuntimeValueProxy.Proxy.ConvertToInt32(elements[1], ref convertError);
                            int stepInt = elements.Count == 3 ? RuntimeValueProxy.Proxy.ConvertToInt32(elements[2], ref convertError) : 1;

                            if (!convertError)
                                return Slice.Create(startInt, endInt, stepInt);
                        }
                    }
                    return null;

                case RuntimeAppDefinedValue.RegularExpression:
                case RuntimeAppDefinedValue.MatchExpression:
                case RuntimeAppDefinedValue.FormatString:
                    var lambda = RuntimeValueProxy.Proxy.CreateValue(sliceRange);
                    return Slice.CreateLambda(true, lambda);

                default:
                    return null;
            }
        }

        public ISlice Visit(UnusedType context, IEnumerable<Variant> valueList)
        {
            // A list recognised as a match list becomes a lambda slice with false; any other list
            // becomes the slice's element list.
            if (LambdaHelper.IsMatchList(valueList))
                return Slice.CreateLambda(false, Variant.Create(valueList));

            return Slice.Create(valueList);
        }

        public ISlice Visit(UnusedType context, byte[] value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, decimal value)
        {
            return Slice.Create((int)value);
        }

        public ISlice Visit(UnusedType context, CalcValueError value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, IReference value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, IValueArray value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, ICellDataArray value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, IValueArrayRef value)
        {
            return null;
        }

        public ISlice Visit(UnusedType context, RuntimeLambda value)
        {
            var wrapped = RuntimeValueProxy.Proxy.CreateValue(value);
            return Slice.CreateLambda(true, wrapped);
        }
    }
}
