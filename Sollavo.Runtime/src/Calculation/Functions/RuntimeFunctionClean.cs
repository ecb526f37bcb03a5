/*
 * Implements CLEAN by copying the single text argument character by character, keeping only the
 * characters ExcelStringHelpers.IsClean accepts, in their original order.
 */
using System.Text;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer CLEAN((Text As Text To Clean))
	[FunctionMetadata(162)]
	public class RuntimeFunctionClean : CurryText<string>, IRuntimeFunction
	{
		public RuntimeFunctionClean()
			: base(CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<string>(Implementation))
		{
		}
		private static Variant Implementation(IRuntimeFunctionContext context, string text)
		{
			var builder = new StringBuilder();
			// An empty text produces an empty string result rather than an error.
			foreach (var c in text)
			{
				if (ExcelStringHelpers.IsClean(c))
				{
					builder.Append(c);
				}
			}
			return RuntimeValueProxy.Create(builder.ToString());
		}
	}
}
