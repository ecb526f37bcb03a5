/*
 * Looks up values in the parent formset's variable set by name. The visitor overrides reduce the
 * argument to a text state: non-text values and numeric-looking text become empty, and other text
 * is kept as the name. GetResult turns that state into either one named cell's value or, for "*",
 * a two-column table of every name and value. Along the way it registers indirect dependencies on
 * the context. GetVarSetValue performs each single lookup.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(523)]
    public class RuntimeFunctionReturnvar : CurryText<string>
    {
        public RuntimeFunctionReturnvar() : base(CurryArgument.Assign<string>, CurryResult.InvalidValue<string>, CurryVisitor<string>.SimpleReturn) { }

        #region Visitor

        /// <summary>
        /// Non-text arguments cannot name a variable, so they reset the state to empty, which
        /// GetResult turns into 0.
        /// </summary>
        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, bool value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, decimal value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, int value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, double value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, DateTime value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, Guid value)
        {
            return CurryState.Create(string.Empty, this);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, string value)
        {
            decimal bcdValue;
            // Text that parses as a decimal, such as "12", is treated like a number and also
            // empties the state; other text, such as "Rate", is kept.
            if (Decimal.TryParse(value, out bcdValue))
                return CurryState.Create(string.Empty, this);
            return CurryState.Create(value, this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, string state)
        {
            if (string.IsNullOrEmpty(state))
                return RuntimeValueProxy.Create(0);
            IFormset parentFormset = context.GetParentFormset();
            if (parentFormset == null)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            // When the formset supplies a VarSet precedent, the calculation is made to depend on
            // the variable set as a whole.
            IHasCalculationNode precedent = parentFormset.GetSpecialPrecedent("VarSet");
            if (precedent != null)
                context.AddIndirectPrecendent(precedent);
            if (state == "*")
            {
                IVariableSet varSet = parentFormset.VarSet;
                // There is one row per variable, with the name in column 1 and the value in column
                // 2; rows are 1-based, so names A and B fill rows 1 and 2.
                var valueArray = new CalcValueArray(varSet.Count, 2, "");
                foreach (var tuple in varSet.Names.Select((s, i) => Tuple.Create(s, i + 1)))
                {
                    valueArray.SetItem(tuple.Item2, 1, RuntimeValueProxy.Proxy.CreateValue(tuple.Item1));
                    valueArray.SetItem(tuple.Item2, 2, GetVarSetValue(tuple.Item1, context, parentFormset.UniformId, parentFormset));
                }
                return RuntimeValueProxy.Proxy.CreateValue(valueArray);
            }
            // A single name gets the FormsetVar. prefix, so Rate looks up FormsetVar.Rate; the "*"
            // table above passes set names without it.
            return GetVarSetValue("FormsetVar." + state, context, parentFormset.UniformId, parentFormset);
        }

        private static Variant GetVarSetValue(string state, IRuntimeFunctionContext context, IUniformId formId, IFormset formset)
        {
            var child = (formset).GetChild(FormsetUniformIdAxis.NamedCell, state);
            // A missing child, or one that is not a named Variant value, yields 0 instead of an
            // error.
            if (child == null)
                return RuntimeValueProxy.Create(0);
            var valueNode = child as INamedValue<Variant>;
            if (valueNode == null)
                return RuntimeValueProxy.Create(0);
            var hasIndirect = child as IHasIndirectReference;
            // A child's indirect reference is added to the context so the caller also depends on
            // the cell it points at.
            if (hasIndirect != null)
                context.AddIndirectReference(hasIndirect.IndirectReference);
            return valueNode.Value;
        }
        #endregion
    }
}
