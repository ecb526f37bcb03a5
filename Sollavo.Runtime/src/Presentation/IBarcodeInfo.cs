/*
 * Declares the settings a barcode is drawn with: wide and narrow per-character values, bar and
 * space widths, margins and padding, caption text and font, orientation, format and overall size.
 * All of these are readable and writable, and the layout lengths are held as Dimension values.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Barcode rendering settings.
	/// </summary>
	public interface IBarcodeInfo
	{
		/// <summary>
		/// These two are plain ints, unlike the bar and space widths below, which are Dimension
		/// lengths.
		/// </summary>
		int WidePerChar { get; set; }
		int NarrowPerChar { get; set; }

		Dimension WideBarWidth { get; set; }
		Dimension NarrowBarWidth { get; set; }
		Dimension WideSpaceWidth { get; set; }
		Dimension NarrowSpaceWidth { get; set; }

		Dimension TopMargin { get; set; }
		Dimension BottomMargin { get; set; }

		Dimension PaddingLeft { get; set; }
		Dimension PaddingRight { get; set; }
		Dimension PaddingTop { get; set; }
		Dimension PaddingBottom { get; set; }

		int ModFlags { get; set; }
		Dimension TextVSpace { get; set; }
		bool ShowText { get; set; }

		string FontName { get; set; }
		bool FontBold { get; set; }
		Dimension FontSize { get; set; }

		int TextAlignment { get; set; }
		int Orientation { get; set; }
		bool ShowStartStopChar { get; set; }
		int Format { get; set; }
		string Formula { get; set; }
		int Aspect { get; set; }
		int ColCount { get; set; }
		int Correction { get; set; }

		Dimension BarHeight { get; set; }
		Dimension TotalHeight { get; set; }
		Dimension TotalWidth { get; set; }
		Dimension CharacterDensity { get; set; }
		Dimension NumBars { get; set; }
	}
}
