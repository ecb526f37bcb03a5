/*
 * Extension methods that find the sheet, form instance or formset enclosing the current function
 * context. Each walks up the context's uniform id to the nearest ancestor on the matching axis and
 * resolves that id back to an object. Each returns null when there is no ancestor on that axis.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
    public static class ActiveModelCalculationContextExtensions
    {
        public static ISheet GetParentSheet(this IRuntimeFunctionContext context)
        {
            var parentId = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.Sheet);
            if (parentId == null) return null;
            // The `as` cast also yields null when the resolved object is not of the requested
            // type.
            return context.FunctionContext.ResolveId(parentId) as ISheet;
        }
        public static IForm GetParentForm(this IRuntimeFunctionContext context)
        {
            var parentId = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.FormInstance);
            if (parentId == null) return null;
            return context.FunctionContext.ResolveId(parentId) as IForm;
        }
        public static IFormset GetParentFormset(this IRuntimeFunctionContext context)
        {
            var parentId = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.Formset);
            if (parentId == null) return null;
            return context.FunctionContext.ResolveId(parentId) as IFormset;
        }
    }
}
