using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation
{
	/// <summary>
	/// Represent the app defined type wrapping watermark events.
	/// </summary>
	public class WatermarkResultValue : RuntimeAppDefinedValueBase
	{
		/// <summary>
		/// Defaults: empty text, shown on display and print, SheetName "*". UseCellFont and
		/// AutoGrow default to false and Orientation to 0.
		/// </summary>
		public WatermarkResultValue()
		{
			this.Text = string.Empty;
			this.ShowOnDisplay = true;
			this.ShowOnPrint = true;
			this.SheetName = "*";
		}
		/// <summary>
		/// Get or set The text to display for the watermark.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		///  Get or set whether to display the watermark for display.
		/// </summary>
		public bool ShowOnDisplay { get; set; }

		/// <summary>
		///  Get or set whether to display the watermark for print.
		/// </summary>
		public bool ShowOnPrint { get; set; }

		/// <summary>
		///  Get or set a sheet shown at.
		/// </summary>
		public string SheetName { get; set; }

		/// <summary>
		/// Get or set whether to use cell font.
		/// </summary>
		public bool UseCellFont { get; set; }

		/// <summary>
		/// Get or set the orientation of the watermark.
		/// </summary>
		public double Orientation { get; set; }

		/// <summary>
		/// Get or set whether the watermark can automatically grow to fit.
		/// </summary>
		public bool AutoGrow { get; set; }

		/// <summary>
		/// The unique id for this app defined type.
		/// </summary>
		protected override int GetAppValueId
		{
			// This id must match the one passed to CreateFrom in FromVariant, or a serialized
			// value cannot be unpacked.
			get { return RuntimeAppDefinedValue.WatermarkResult; }
		}

		/// <summary>
		/// Resolve this value to the collection of values to be serialized.
		/// </summary>
		/// <returns>The collection of serializable value for this instance.</returns>
		protected override IEnumerable<Variant> GetValues()
		{
			// Keys 1 to 7 are the serialized layout. FromVariant reads back the same keys, so a
			// renumbered or reused key breaks existing stored values.
			yield return Create(1, Text);
			yield return Create(2, ShowOnDisplay);
			yield return Create(3, ShowOnPrint);
			yield return Create(4, SheetName);
			yield return Create(5, UseCellFont);
			yield return Create(6, Orientation);
			yield return Create(7, AutoGrow);
		}

		/// <summary>
		/// Create a WatermarkResultValue value from a variant that has serialized this value.
		/// </summary>
		/// <param name="value">The variant that contains a wrapped instance of WatermarkResultValue.</param>
		/// <returns>The unpacked value or throws an exception.</returns>
		public static WatermarkResultValue FromVariant(Variant value)
		{
			// The id and keys here must match GetAppValueId and GetValues, because each field is
			// read back by the key it was written under.
			return CreateFrom(
				RuntimeAppDefinedValue.WatermarkResult,
				value,
				rvl => new WatermarkResultValue { Text = GetValue<string>(rvl[1])
												, ShowOnDisplay = GetValue<bool>(rvl[2])
												, ShowOnPrint = GetValue<bool>(rvl[3])
												, SheetName = GetValue<string>(rvl[4])
												, UseCellFont = GetValue<bool>(rvl[5])
												, Orientation = GetValue<double>(rvl[6])
												, AutoGrow = GetValue<bool>(rvl[7])});
		}
	}
}
