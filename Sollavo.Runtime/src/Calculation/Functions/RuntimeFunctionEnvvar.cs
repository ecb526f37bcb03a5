/*
 * Looks up a named environment variable by asking the host application through the function
 * context. The Visit overloads reduce the argument to a name: non-text values and text that parses
 * as a decimal become "", and other text is kept. GetResult returns 0 for an empty name, true for
 * one special name, a Name/Value array for "*", and otherwise the host's answer, registering
 * precedents from the parent formset when there is one.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Envvar)]
    public class RuntimeFunctionEnvvar : CurryText<string>, IRuntimeFunction
    {
        public RuntimeFunctionEnvvar() : base(CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
        {
        }

        /// <summary>
        /// Non-text arguments are not names, so the incoming state is dropped and replaced by "",
        /// which GetResult answers with 0; the overloads that follow do the same.
        /// </summary>
        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, bool value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, decimal value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, int value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, double value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, DateTime value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, Guid value)
        {
            return CurryState.Create("", this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, string value)
        {
            decimal temp;
            // Text that parses as a decimal under the current culture, such as "12.5", counts as a
            // number and yields "" and so 0, while "PATH" stays as the name.
            if (decimal.TryParse(value, out temp))
                return CurryState.Create("", this);
            else
                return CurryState.Create(value, this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, string state)
        {
            if (string.IsNullOrEmpty(state))
                return RuntimeValueProxy.Create(0);

            // The comparison ignores case, so "nextgenenviro" also yields true, and it happens
            // before the formset or host is consulted.
            if (string.Equals("NextGenEnviro", state, StringComparison.OrdinalIgnoreCase))
            {
                return RuntimeValueProxy.Proxy.CreateValue(true);
            }

            ApplicationDataRequest appRequest;
            var formset = context.GetParentFormset();
            if (formset != null)
            {
                // Only the exact text "*" lists every pair the formset holds for the wildcard, one
                // row per pair with 1-based indices; with no pairs the array has no rows but keeps
                // its column names.
                if (state == "*")
                {
                    var pairs = formset.GetSpecialPrecedent("*", PrecedentType.Envvar).ToList();
                    var answers = new CalcValueArray(pairs.Count, 2);
                    answers.SetColumnName(1, "Name");
                    answers.SetColumnName(2, "Value");
                    if (pairs.Count > 0)
                    {
                         var i = 1;
                         foreach (var pair in pairs)
                         {
                              answers.SetItem(i,1, pair.Key);
                              appRequest = new ApplicationDataRequest("ENVVAR", pair.Key, context.FunctionContext.UniformId);                          
                              // Each value is requested from the host separately, and a failed
                              // request leaves Empty in that row rather than failing the whole
                              // array.
                              answers.SetItem(i, 2, context.RequestApplicationData(appRequest) ? appRequest.Value.Variant : RuntimeValueProxy.Empty);
                              i++;
                         }
                    }
                    return RuntimeValueProxy.Proxy.CreateValue(answers);
                }
                else
                {
                    // For a single name, each known precedent with a non-null value is registered
                    // with the context as an indirect precedent of this formula.
                    var targets = formset.GetSpecialPrecedent(state, PrecedentType.Envvar).Where(p => p.Value != null);
                    targets.ForEach(p => context.AddIndirectPrecendent(p.Value));
                }
            }

            // Reached also when there is no parent formset; if the host does not supply the value,
            // the result is Empty, not an error.
            appRequest = new ApplicationDataRequest("ENVVAR", state, context.FunctionContext.UniformId);
            if (!context.RequestApplicationData(appRequest))
                return RuntimeValueProxy.Empty;

            return appRequest.Value.Variant;
        }
    }
}
