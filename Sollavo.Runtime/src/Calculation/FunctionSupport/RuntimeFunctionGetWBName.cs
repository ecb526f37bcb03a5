using System.IO;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Base class for funcitons that get the values of WorkbenchNames
    /// </summary>
    public abstract class RuntimeFunctionGetWBName
    {
        /// <returns>Value of a workbook name (or EmptyString if the name is not found)</returns>
        protected Variant GetValue(IRuntimeFunctionContext context, string name)
        {
            // With no parent formset there is nothing to look names up in, so this returns an
            // invalid-value error rather than an empty string.
            IFormset rootFormset = context.GetParentFormset();

            if (rootFormset == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            IHasUniformId nameCell = rootFormset.GetChild(FormsetUniformIdAxis.NamedCell, name);
            var namedValue = nameCell as INamedValue<Variant>;

            // A missing name and a name that holds no named value are both treated as not found
            // and give an empty string.
            if ((nameCell == null) || (namedValue == null))
            {
                return RuntimeValueProxy.Create(string.Empty);
            }

            var element = nameCell as IHasCalculationNode;
            if (element != null)
            {
                // Records the dependency so that the calling formula is recalculated when the
                // named cell changes. This happens before the type check, so a value that is not a
                // string is still tracked.
                context.AddIndirectPrecendent(element);
            }

            // Only string values are passed on; any other type reads as an empty string.
            if (namedValue.Value.IsString)
            {
                return namedValue.Value;
            }
            return Variant.EmptyString;
        }

        /// <returns>Value of a workbook name (or EmptyString if the name is not found)</returns>
        protected Variant GetValue(IRuntimeFunctionContext context, string name, bool nameWithoutExtension)
        {
            Variant text = GetValue(context, name);
            if  (text.IsString && nameWithoutExtension)
            {
                // For example "C:\work\Book.xlsx" becomes "Book". This only applies to string
                // results, so error values pass through unchanged.
                return RuntimeValueProxy.Create(Path.GetFileNameWithoutExtension(text.AsString));
            }
            return text;
        }
    }
}
