/*
 * Repeats a text a given number of times, with the text taken by this class's own currying stage
 * and the count by a CurryIntNonNeg stage. That stage calls RepeatImpl with both values, or
 * OneArgImpl, which yields an invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System.Text;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(30)]
	public class RuntimeFunctionRept : CurryText<string>, IRuntimeFunction
	{
		public RuntimeFunctionRept()
			: base(
				CurryArgument.Assign,
				CurryResult.InvalidValue,
				new CurryIntNonNeg<string>(RepeatImpl, OneArgImpl, CurryVisitor<string>.SimpleReturn))
		{ 
		}

		/// <summary>
		/// An error value given as the text argument is not assigned; the chain moves to a visitor
		/// that returns that same error, so the error is passed through as the result.
		/// </summary>
		public override CurryState<string> Visit(
			IRuntimeFunctionContext context,
			string state,
			CalcValueError value)
		{
			return new CurryState<string> { State = state, NextVisitor = CurryVisitor<string>.ReturnError(value) };
		}

		static Variant OneArgImpl(IRuntimeFunctionContext context,
			string value) 
		{
			return RuntimeValueProxy.RuntimeErrorInvalidValue;
		}

		/// <summary>
		/// The builder is pre-sized to the final length, and a count of zero yields an empty
		/// string.
		/// </summary>
		static string RepeatImpl(IRuntimeFunctionContext context, string value, int count)
		{
			StringBuilder builder = new StringBuilder(count * value.Length);

			for (int i = 0; i < count; i++)
			{
				builder.Append(value);
			}

			return builder.ToString();
		}
	}
}
