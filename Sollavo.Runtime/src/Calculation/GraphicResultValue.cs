/*
 * Holds an image plus its placement (X and Y offsets, width, height), an enabled flag and an
 * aspect flag, and converts them to and from a Variant form. GetValues emits each property tagged
 * with its GraphicResultProps index, and FromVariant reads them back by the same indices through
 * CreateFrom. The two methods must stay in step: the keys and the value encodings in one have to
 * match the other.
 */
namespace Sollavo.Runtime.Calculation
{
	using System.Collections.Generic;
	using Sollavo.Core;
	using Sollavo.Core.Layout;
	using Sollavo.Core.Values;
	using Sollavo.Runtime.Calculation.Values;

	public class GraphicResultValue : RuntimeAppDefinedValueBase
	{
		/// <summary>
		/// Defaults: zero offsets and size, enabled, aspect preserved, and no image (Value stays
		/// null).
		/// </summary>
		public GraphicResultValue()
		{
			XOffset              = Dimension.Zero;
			YOffset              = Dimension.Zero;
			Width                = Dimension.Zero;
			Height               = Dimension.Zero;
			IsEnabled            = true;
			PreserveAspect       = true;
		}

		public RuntimeImageValue Value { get; set; }
		public bool              IsEnabled { get; set; }
		public Dimension         XOffset { get; set; }
		public Dimension         YOffset { get; set; }
		public Dimension         Width { get; set; }
		public Dimension         Height { get; set; }
		public bool              PreserveAspect { get; set; }

		/// <summary>
		/// The same id is passed to CreateFrom in FromVariant, so the two have to agree for a round
		/// trip to work.
		/// </summary>
		protected override int GetAppValueId { get { return RuntimeAppDefinedValue.GraphicResult; } }

		protected override IEnumerable<Variant> GetValues()
		{
			// A missing image is written as Variant.Empty rather than skipped, so the Value key is
			// always present.
			Variant value = Value == null ? Variant.Empty : Value.ToVariant();
			yield return Create((int) GraphicResultProps.Value, value);

			yield return Create((int) GraphicResultProps.IsEnabled, IsEnabled);
			// Dimensions are stored as their FullPrecision integer form; FromVariant rebuilds them
			// with Dimension.FromFullPrecision.
			yield return Create((int) GraphicResultProps.XOffset, XOffset.FullPrecision);
			yield return Create((int) GraphicResultProps.YOffset, YOffset.FullPrecision);
			yield return Create((int) GraphicResultProps.Width, Width.FullPrecision);
			yield return Create((int) GraphicResultProps.Height, Height.FullPrecision);
			yield return Create((int) GraphicResultProps.PreserveAspect, PreserveAspect);
		}

		public static GraphicResultValue FromVariant(Variant value)
		{
			// An unset input yields null instead of a default-filled instance.
			if (value.IsUnset || value.IsUnset)
			{
				return null;
			}

			return CreateFrom(RuntimeAppDefinedValue.GraphicResult, value,
			                  rvl =>
			                  {
				                  // rvl is indexed by the GraphicResultProps values written in
				                  // GetValues; the dimensions are read back with GetValue<int> to
				                  // match their FullPrecision encoding.
				                  return new GraphicResultValue
				                  {
					                  Value          = RuntimeImageValue.FromVariant(rvl[(int) GraphicResultProps.Value]),
					                  IsEnabled      = GetValue<bool>(rvl[(int) GraphicResultProps.IsEnabled]),
					                  XOffset        = Dimension.FromFullPrecision(GetValue<int>(rvl[(int) GraphicResultProps.XOffset])),
					                  YOffset        = Dimension.FromFullPrecision(GetValue<int>(rvl[(int) GraphicResultProps.YOffset])),
					                  Width          = Dimension.FromFullPrecision(GetValue<int>(rvl[(int) GraphicResultProps.Width])),
					                  Height         = Dimension.FromFullPrecision(GetValue<int>(rvl[(int) GraphicResultProps.Height])),
					                  PreserveAspect = GetValue<bool>(rvl[(int) GraphicResultProps.PreserveAspect]),
				                  };
			                  });
		}
	}
}
