/*
 * Replaces every match of a pattern in a text with a replacement string and returns the new text.
 * The arguments are the pattern, the input, the replacement and an optional boolean. A chain of
 * curried visitors collects them one at a time into a four-item tuple, and Implementation runs
 * when the chain ends.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System.Text.RegularExpressions;
using Tuple = System.Tuple;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(397)]
    public class RuntimeFunctionRe_merge : CurryText<Tuple<string, string, string, bool>>, IRuntimeFunction
    {
        public RuntimeFunctionRe_merge() : base(CurryArgument.Assign1Of4, CurryResult.InvalidValue, _arg2Visitor) { }

        /// <summary>
        /// The boolean item starts as true, so a call with only three arguments keeps that value.
        /// </summary>
        public override CurryState<Tuple<string, string, string, bool>> StartState() { return CurryState.Create(Tuple.Create(string.Empty, string.Empty, string.Empty, true), this); }
        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, string, bool> state)
        {
            string pattern = state.Item1;
            string input = state.Item2;
            string replacement = state.Item3;
            bool returnString = state.Item4;
            // Because an empty replacement is refused, this function cannot be used just to delete
            // matches.
            if (string.IsNullOrEmpty(pattern) || string.IsNullOrEmpty(replacement)) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }

            Regex regex;
            // Any failure while building the regex or while running Replace, including the match
            // timeout, maps to the invalid-value error.
            try { regex = new Regex(pattern, RegexOptions.None, Constants.RegexTimeout); }
            catch (Exception) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            try { return RuntimeValueProxy.Create(regex.Replace(input, replacement)); }
            catch (Exception) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
        }

        /// <summary>
        /// The visitors are declared last to first because static initializers run in text order.
        /// Each visitor captures the next one, which would still be null if the order were
        /// reversed.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, string, bool>> _arg4Visitor = new CurryBool<Tuple<string, string, string, bool>>(CurryArgument.Assign4Of4, Implementation, CurryVisitor.CalculatedReturn<Tuple<string, string, string, bool>>(Implementation));
        private static readonly ICurryingVisitor<Tuple<string, string, string, bool>> _arg3Visitor = new CurryText<Tuple<string, string, string, bool>>(CurryArgument.Assign3Of4, CurryResult.InvalidValue, _arg4Visitor);
        private static readonly ICurryingVisitor<Tuple<string, string, string, bool>> _arg2Visitor = new CurryText<Tuple<string, string, string, bool>>(CurryArgument.Assign2Of4, CurryResult.InvalidValue, _arg3Visitor);
    }
}
