/*
 * Maps printer paper codes onto System.Printing media names, and media names onto page sizes for
 * WPF layout, through two lookup tables that the static initializer fills once and that are only
 * read afterwards. The usual path is to call GetPageMediaSizeName on a paper code and then
 * GetPageSize on the result, and both steps fall back to Letter when there is no match. Neither
 * method keeps state between calls, so they can be called in any order. A duplicate key in either
 * collection initializer makes Add throw, so the type fails on first use. Keys must therefore stay
 * unique when entries are added.
 */
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Printing.Models
{
	/// <summary>
	/// Converts printer paper codes to standard media names and media names to page sizes in
	/// device-independent pixels, falling back to North American Letter for anything not mapped.
	/// </summary>
	public static class PageMediaSizeNameExtensions
	{
		/// <summary>
		/// Paper codes absent from this table resolve to Letter in GetPageMediaSizeName. Several
		/// codes here also map to Letter explicitly, so adding a key changes the result only for
		/// codes not already listed.
		/// </summary>
		private static readonly Dictionary<PaperSize, PageMediaSizeName> PaperSizeToPageMediaSizeName = new Dictionary<PaperSize, PageMediaSizeName>
		{
			{
				PaperSize.PAPERSIZE_LETTER,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_LETTERSMALL,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_TABLOID,
				PageMediaSizeName.NorthAmericaTabloid
			},
			{
				PaperSize.PAPERSIZE_LEDGER,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_LEGAL,
				PageMediaSizeName.NorthAmericaLegal
			},
			{
				PaperSize.PAPERSIZE_STATEMENT,
				PageMediaSizeName.NorthAmericaStatement
			},
			{
				PaperSize.PAPERSIZE_EXECUTIVE,
				PageMediaSizeName.NorthAmericaExecutive
			},
			{
				PaperSize.PAPERSIZE_A3,
				PageMediaSizeName.ISOA3
			},
			{
				PaperSize.PAPERSIZE_A4,
				PageMediaSizeName.ISOA4
			},
			{
				PaperSize.PAPERSIZE_A4SMALL,
				PageMediaSizeName.ISOA4
			},
			{
				PaperSize.PAPERSIZE_A5,
				PageMediaSizeName.ISOA5
			},
			{
				PaperSize.PAPERSIZE_B4,
				PageMediaSizeName.ISOB4
			},
			{
				PaperSize.PAPERSIZE_B5,
				PageMediaSizeName.ISOB5Extra
			},
			{
				PaperSize.PAPERSIZE_FOLIO,
				PageMediaSizeName.OtherMetricFolio
			},
			{
				PaperSize.PAPERSIZE_QUATRO,
				PageMediaSizeName.NorthAmericaQuarto
			},
			{
				PaperSize.PAPERSIZE_10X14,
				PageMediaSizeName.NorthAmerica10x14
			},
			{
				PaperSize.PAPERSIZE_11X17,
				PageMediaSizeName.NorthAmerica11x17
			},
			{
				PaperSize.PAPERSIZE_NOTE,
				PageMediaSizeName.NorthAmericaNote
			},
			{
				PaperSize.PAPERSIZE_ENV_9,
				PageMediaSizeName.NorthAmericaNumber9Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_10,
				PageMediaSizeName.NorthAmericaNumber10Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_11,
				PageMediaSizeName.NorthAmericaNumber11Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_12,
				PageMediaSizeName.NorthAmericaNumber12Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_14,
				PageMediaSizeName.NorthAmericaNumber14Envelope
			},
			{
				PaperSize.PAPERSIZE_CSHEET,
				PageMediaSizeName.NorthAmericaArchitectureCSheet
			},
			{
				PaperSize.PAPERSIZE_DSHEET,
				PageMediaSizeName.NorthAmericaArchitectureDSheet
			},
			{
				PaperSize.PAPERSIZE_ESHEET,
				PageMediaSizeName.NorthAmericaArchitectureESheet
			},
			{
				PaperSize.PAPERSIZE_ENV_DL,
				PageMediaSizeName.ISODLEnvelope
			},
			{
				PaperSize.PAPERSIZE_ENV_C5,
				PageMediaSizeName.ISOC5Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_C3,
				PageMediaSizeName.ISOC3Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_C4,
				PageMediaSizeName.ISOC4Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_C6,
				PageMediaSizeName.ISOC6Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_C65,
				PageMediaSizeName.ISOC6C5Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_B4,
				PageMediaSizeName.ISOB4Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_B5,
				PageMediaSizeName.ISOB5Envelope
			},
			{
				PaperSize.PAPERSIZE_ENV_B6,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_ENV_ITAL,
				PageMediaSizeName.OtherMetricItalianEnvelope
			},
			{
				PaperSize.PAPERSIZE_ENV_MONARCH,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_ENV_PERSONAL,
				PageMediaSizeName.NorthAmericaPersonalEnvelope
			},
			{
				PaperSize.PAPERSIZE_FANFOLD_US,
				PageMediaSizeName.NorthAmericaLetter
			},
			{
				PaperSize.PAPERSIZE_FANFOLD_STD_GERMAN,
				PageMediaSizeName.NorthAmericaGermanStandardFanfold
			},
			{
				PaperSize.PAPERSIZE_FANFOLD_LGL_GERMAN,
				PageMediaSizeName.NorthAmericaGermanLegalFanfold
			}
		};

		/// <summary>
		/// Sizes are portrait (width below height) at 96 units per inch. For example, Letter is 8.5
		/// x 11 in, which gives 816 x 1056, and A4 is 8.27 x 11.69 in, which gives about 794 x
		/// 1122. Every media name that GetPageMediaSizeName can return should have an entry here,
		/// or it prints at Letter size.
		/// </summary>
		private static readonly Dictionary<PageMediaSizeName, Size> PageMediaSizeNameToSize = new Dictionary<PageMediaSizeName, Size>
		{
			{
				PageMediaSizeName.NorthAmericaLegal,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(14.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaLetter,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(11.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaTabloid,
				SizeDimension.Create(Dimension.FromInches(11.0), Dimension.FromInches(17.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaStatement,
				SizeDimension.Create(Dimension.FromInches(5.5), Dimension.FromInches(8.5)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaExecutive,
				SizeDimension.Create(Dimension.FromInches(7.25), Dimension.FromInches(10.5)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOA3,
				SizeDimension.Create(Dimension.FromInches(11.69), Dimension.FromInches(16.54)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOA4,
				SizeDimension.Create(Dimension.FromInches(8.27), Dimension.FromInches(11.69)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOA5,
				SizeDimension.Create(Dimension.FromInches(5.82), Dimension.FromInches(8.26)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOB4,
				SizeDimension.Create(Dimension.FromInches(10.12), Dimension.FromInches(14.33)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOB5Extra,
				SizeDimension.Create(Dimension.FromInches(7.17), Dimension.FromInches(10.12)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.OtherMetricFolio,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(13.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaQuarto,
				SizeDimension.Create(Dimension.FromInches(8.46), Dimension.FromInches(10.83)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmerica10x14,
				SizeDimension.Create(Dimension.FromInches(10.0), Dimension.FromInches(14.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmerica11x17,
				SizeDimension.Create(Dimension.FromInches(11.0), Dimension.FromInches(17.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNote,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(11.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNumber9Envelope,
				SizeDimension.Create(Dimension.FromInches(3.88), Dimension.FromInches(8.88)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNumber10Envelope,
				SizeDimension.Create(Dimension.FromInches(4.13), Dimension.FromInches(9.5)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNumber11Envelope,
				SizeDimension.Create(Dimension.FromInches(4.5), Dimension.FromInches(10.38)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNumber12Envelope,
				SizeDimension.Create(Dimension.FromInches(4.5), Dimension.FromInches(11.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaNumber14Envelope,
				SizeDimension.Create(Dimension.FromInches(5.0), Dimension.FromInches(11.5)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaArchitectureCSheet,
				SizeDimension.Create(Dimension.FromInches(17.0), Dimension.FromInches(22.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaArchitectureDSheet,
				SizeDimension.Create(Dimension.FromInches(22.0), Dimension.FromInches(34.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaArchitectureESheet,
				SizeDimension.Create(Dimension.FromInches(34.0), Dimension.FromInches(44.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISODLEnvelope,
				SizeDimension.Create(Dimension.FromInches(4.33), Dimension.FromInches(8.66)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOC5Envelope,
				SizeDimension.Create(Dimension.FromInches(6.38), Dimension.FromInches(9.02)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOC3Envelope,
				SizeDimension.Create(Dimension.FromInches(12.76), Dimension.FromInches(18.03)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOC4Envelope,
				SizeDimension.Create(Dimension.FromInches(9.02), Dimension.FromInches(12.76)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOC6Envelope,
				SizeDimension.Create(Dimension.FromInches(4.49), Dimension.FromInches(6.38)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOC6C5Envelope,
				SizeDimension.Create(Dimension.FromInches(4.49), Dimension.FromInches(9.02)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOB4Envelope,
				SizeDimension.Create(Dimension.FromInches(9.8), Dimension.FromInches(13.9)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.ISOB5Envelope,
				SizeDimension.Create(Dimension.FromInches(6.9), Dimension.FromInches(9.8)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.OtherMetricItalianEnvelope,
				SizeDimension.Create(Dimension.FromInches(4.33), Dimension.FromInches(9.06)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaPersonalEnvelope,
				SizeDimension.Create(Dimension.FromInches(4.33), Dimension.FromInches(8.66)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaGermanStandardFanfold,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(12.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			},
			{
				PageMediaSizeName.NorthAmericaGermanLegalFanfold,
				SizeDimension.Create(Dimension.FromInches(8.5), Dimension.FromInches(13.0)).ToSize(Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch)
			}
		};

		/// <summary>
		/// Returns the portrait size for the media, or Letter if the name is unmapped. With
		/// landscape set, width and height are swapped, so Letter becomes 1056 x 816.
		/// </summary>
		public static Size GetPageSize(this PageMediaSizeName pageMediaSizeName, bool landscape = false)
		{
			// The lookup matches any enum value, including a number cast to the enum that has no
			// name. Anything without an entry falls through to the Letter branch. For example,
			// ISOA6 is not in the table, so it comes back as 816 x 1056, or swapped when landscape
			// is set. Sizes are stored as computed from inches times 96, so A4 holds 8.27 x 96 =
			// 793.92 by 11.69 x 96 = 1122.24. Landscape returns 1122.24 x 793.92. Any rounding
			// comes only from what ToSize does.
			if (!PageMediaSizeNameToSize.TryGetValue(pageMediaSizeName, out var value))
			{
				// The Letter entry must stay in the table, because this indexer throws if the key
				// is missing.
				value = PageMediaSizeNameToSize[PageMediaSizeName.NorthAmericaLetter];
			}
			// A new Size is built in both branches, so the shared table value is never handed out
			// for callers to alter.
			return landscape ? new Size(value.Height, value.Width) : new Size(value.Width, value.Height);
		}

		/// <summary>
		/// Unknown paper codes never throw. They resolve to NorthAmericaLetter.
		/// </summary>
		public static PageMediaSizeName GetPageMediaSizeName(this PaperSize paperSize)
		{
			// Unknown codes take the fallback below, and so does an integer cast to PaperSize that
			// has no named member. Some listed codes resolve to a name whose size differs from
			// what their own name suggests. PAPERSIZE_LEDGER maps to NorthAmericaLetter, so
			// GetPageSize gives 816 x 1056 for it rather than the 11 x 17 size of Tabloid.
			// PAPERSIZE_ENV_B6 and PAPERSIZE_ENV_MONARCH also resolve to Letter.
			if (!PaperSizeToPageMediaSizeName.TryGetValue(paperSize, out var value))
			{
				// This value is the same one that PAPERSIZE_LETTER, PAPERSIZE_LETTERSMALL and the
				// other explicit Letter entries give. A caller therefore cannot tell from the
				// result whether the code was mapped or unknown. To detect unmapped codes, a
				// caller would need a separate lookup or a different return shape.
				return PageMediaSizeName.NorthAmericaLetter;
			}
			// Every media name in the first table also has a key in the size table. As a result, a
			// name from this method never takes the Letter fallback in GetPageSize, unless the
			// name is Letter itself. For example, PAPERSIZE_ENV_10 gives
			// NorthAmericaNumber10Envelope, which is 4.13 x 9.5 in, so about 396 x 912 in
			// portrait. PAPERSIZE_B5 gives ISOB5Extra, which is 7.17 x 10.12 in, so about 688 x
			// 972. Mapping a code to a new name needs a matching size entry, or that code prints
			// at Letter size.
			return value;
		}
	}
}
