/*
 * Reads variables from the variable set of the formula's parent form. The Visit overloads reduce
 * the argument to a name: non-text values and decimal-looking text become "", and other text is
 * kept. GetResult returns 0 for an empty name, an invalid-value error when there is no parent
 * form, a one-column array of every value for "*", and otherwise a single value. Each value is
 * read through GetVarSetValue, which also registers the cell it reads as an indirect precedent.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Formvar)]
    public class RuntimeFunctionFormvar : CurryText<string>, IRuntimeFunction
    {
        public RuntimeFunctionFormvar() : base(CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
        {
        }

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
            // Example: "3" or "1.5" yields "" and therefore 0, while "Total" is kept as the name.
            if (decimal.TryParse(value, out temp))
                return CurryState.Create("", this);
            else
                return CurryState.Create(value, this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, string state)
        {
            if (string.IsNullOrEmpty(state))
                return RuntimeValueProxy.Create(0);

            var form = context.GetParentForm();
            // Unlike an empty name, which gives 0, a missing parent form is an error.
            if (form == null)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            // Registered before either branch, so both the single-name result and the "*" result
            // depend on the variable set as a whole, as well as on the cells they read.
            var precedent = form.GetSpecialPrecedent("VarSet");
            if (precedent != null)
                context.AddIndirectPrecendent(precedent);

            if (state == "*")
            {
                var variables = form.VarSet;
                var localUniformId = form.UniformId;

                var count = variables.Count;
                var answers = new CalcValueArray(count, 1);
                if (count > 0)
                {
                    // Names are paired with 1-based row numbers in the order of variables.Names;
                    // the array has only a value column and carries no names.
                    foreach (var item in variables.Names.Select((s, i) => Tuple.Create(s, i + 1)))
                    {
                        answers.SetItem(item.Item2, 1, GetVarSetValue("FormVar." + item.Item1, context, localUniformId, form));
                    }
                }
                return RuntimeValueProxy.Proxy.CreateValue(answers);
            }

            // The "FormVar." prefix builds the named-cell key, so a name such as "Total" is looked
            // up as "FormVar.Total".
            return GetVarSetValue("FormVar." + state, context, form.UniformId, form);
        }

        private static Variant GetVarSetValue(string state, IRuntimeFunctionContext context, IUniformId formId, IForm form)
        {
            // Yes, we could just cast forms to IHasVariableSet and then use VarSets directly.
            // We're doing it this way because it makes it easier to add new logic sources in the future.
            var innerCell = form.GetChild(FormsetUniformIdAxis.NamedCell, state);
            // A missing cell, or one that does not hold a Variant value, gives 0 rather than an
            // error, just as an empty name does.
            if (innerCell == null)
                return RuntimeValueProxy.Create(0);

            var nv = innerCell as INamedValue<Variant>;
            if (nv == null)
                return RuntimeValueProxy.Create(0);

            var precedent = innerCell as IHasCalculationNode;
            // Registered before the value is read, so the formula depends on this specific cell.
            if (precedent != null)
                context.AddIndirectPrecendent(precedent);

            return nv.Value;
        }
    }
}
