/*
 * Builds a barcode result value from a BARCODE formula call by reading between six and twelve
 * positional arguments into one BarcodeResultValue, which is returned as a Variant. Call checks
 * the argument count and hands off to Implementation. Implementation takes a final-delimiter flag
 * from the parent form before reading any argument, then fills fields by argument position.
 */
using System;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(393)]
	public class RuntimeFunctionBarcode : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// A count outside 6–12 records an error event and yields the invalid-value error.
			// Implementation has its own lower-bound check, which records no event.
			if (arguments.NumArguments < 6 || arguments.NumArguments > 12)
			{
				context.RecordErrorEvent("wrong number of arguments to function BARCODE");

				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// This is read before the loop so that argument 10 can fall back to it, and so that a
			// call with fewer than eleven arguments keeps it.
			var finalDelim = context.GetParentForm().Apply2DBarcodeFix();

			var result = new BarcodeResultValue { FinalDelim = finalDelim };
			var index = 0;

			while (arguments != null && arguments.HasArgsRemaining)
			{
				var variant = arguments.PopArg();

				switch (index)
				{
					case 0:
						result.Type = context.ResolveText(variant);
						break;
					//now data could be entered as a complete string or an indivudual arrays
					case 1:
						// A non-string argument is resolved into a list and stored in DataArray. A
						// string goes to Data instead, and the other field stays unset.
						if (variant.IsString == false)
						{
							result.DataArray = ResolveTextList.Resolve(context, variant);
						}
						else
						{
							result.Data = context.ResolveText(variant);
						}
						break;

					case 2:
						// Arguments 2–5 are whole twip counts, and a value that does not resolve
						// becomes 0 twips.
						result.OffsetX = Dimension.FromTwips(context.ResolveInt(variant) ?? 0);
						break;

					case 3:
						result.OffsetY = Dimension.FromTwips(context.ResolveInt(variant) ?? 0);
						break;

					case 4:
						result.Width = Dimension.FromTwips(context.ResolveInt(variant) ?? 0);
						break;

					case 5:
						result.Height = Dimension.FromTwips(context.ResolveInt(variant) ?? 0);
						break;

					case 6:
						result.XDim = Dimension.FromInches(context.ResolveDouble(variant) ?? 0);
						break;

					case 7:
						result.Aspect = context.ResolveInt(variant) ?? 0;
						break;

					case 8:
						result.ColCount = context.ResolveInt(variant) ?? 0;
						break;

					case 9:
						// A code that does not resolve defaults to 256 before the cast to a
						// one-character string.
						var delim = context.ResolveInt(variant) ?? 256;
						result.Delimeter = $"{(char) delim}";
						break;

					case 10:
						result.FinalDelim = context.ResolveBool(variant) ?? finalDelim;
						break;

					case 11:
						result.Correction = context.ResolveInt(variant) ?? 0;
						break;
				}

				index++;
			}

			// This is reached when Implementation is called directly with fewer than six values,
			// or when arguments is null. No error event is recorded on this path.
			if (index < 6)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return result.ToVariant();
		}
	}
}
