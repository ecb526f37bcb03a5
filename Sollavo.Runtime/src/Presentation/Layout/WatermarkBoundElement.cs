/*
 * Turns an element's calculated value into watermarks, one for each sheet that the qualifier
 * resolves from the result's sheet name. Each watermark carries the result's text and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class WatermarkBoundElement : IWatermarkProvider
	{
		private readonly IElementBinding _binding;
		private readonly WatermarkPresentation _presentation;
		private readonly IConverter<string, IEnumerable<Tuple<string, ISheetPrintArea>>> _sheetQualifier;

		public WatermarkBoundElement(IElementBinding binding, WatermarkPresentation presentation,
			IConverter<string, IEnumerable<Tuple<string, ISheetPrintArea>>> sheetQualifier)
		{
			_binding = binding;
			_presentation = presentation;
			_sheetQualifier = sheetQualifier;
		}

		/// <summary>
		/// Refreshes the binding on every read before it takes the calculated variant. Any variant
		/// that is not app-defined yields null.
		/// </summary>
		private WatermarkResultValue ResultValue
		{
			get
			{
				_binding.Update();
				var variant = _binding.BoundElement.CalculatedValue.Variant;
				if (!variant.IsAppDefinedValue)
					return null;
				return WatermarkResultValue.FromVariant(variant);
			}
		}

		public IEnumerable<LayedOutTextWatermark> Watermarks
		{
			get
			{
				var funcResult = ResultValue;
				if (funcResult == null)
					return Enumerable.Empty<LayedOutTextWatermark>();

				// Convert runs now, but the Select is lazy. The watermarks, and GetTextFormat's
				// read of the presentation, are built when the result is enumerated, and again on
				// each enumeration.
				var sheetInfos = _sheetQualifier.Convert(funcResult.SheetName);
				// A null print area maps to MatrixRange.InvalidRange, and opacity is fixed at 0.4.
				return sheetInfos.Select(sheetInfo => new LayedOutTextWatermark
				{
					Text = funcResult.Text,
					ShowOnDisplay = funcResult.ShowOnDisplay,
					ShowOnPrint = funcResult.ShowOnPrint,
					SheetName = sheetInfo.Item1,
					Orientation = funcResult.Orientation,
					AutoGrow = funcResult.AutoGrow,
					BoundItem = _binding.BindingId,
					DisplayRange = sheetInfo.Item2 == null ? MatrixRange.InvalidRange : sheetInfo.Item2.PrintArea,
					Format = GetTextFormat(funcResult.UseCellFont),
					Opacity = 0.4,
				});
			}
		}

		/// <summary>
		/// Uses the presentation's text format only when the cell font is requested; otherwise it
		/// uses the default format.
		/// </summary>
		private TextFormat GetTextFormat(bool useCellFont)
		{
			if (!useCellFont)
				return TextFormat.DefaultFormat;

			return _presentation.TextFormat;
		}
	}
}
