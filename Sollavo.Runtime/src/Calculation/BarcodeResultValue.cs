/*
 * Holds a barcode's type, data, placement and encoding settings, and converts them to and from a
 * keyed list of variants tagged with the BarcodeResult id. GetValues emits keys 1 to 13 in a fixed
 * order, and FromVariant reads the same keys back, so the two must stay in step when a field is
 * added or renumbered. Offsets and sizes travel as twips and XDim as inches. Aspect and ColCount
 * are clamped by their setters, so out-of-range values from either side turn into defaults rather
 * than errors.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

#endregion

namespace Sollavo.Runtime.Calculation
{
	public class BarcodeResultValue : RuntimeAppDefinedValueBase
	{
		#region Fields

		/// <summary>
		/// Backing field written only through the Aspect setter, so it always holds a value from 1
		/// to 10.
		/// </summary>
		private int _aspect;
		private int _colCount;
		#endregion

		#region Construction

		public BarcodeResultValue()
		{
			// DataArray is not set here and stays null until assigned, which FromVariant also
			// allows.
			Type = String.Empty;
			Data = String.Empty;
			OffsetX = Dimension.Zero;
			OffsetY = Dimension.Zero;
			Width = Dimension.Zero;
			Height = Dimension.Zero;
			// Default module width of one hundredth of an inch, sent as 0.01 under key 7.
			XDim = Dimension.FromInches(0.01);
			Aspect = 3;
			ColCount = 16;
			// Default separator is a single one-character string.
			Delimeter = "þ" + String.Empty;
			FinalDelim = true;
			Correction = 3;
		}
		#endregion

		#region Properties

		public string Type { get; set; }
		public string Data { get; set; }
		public IList<string> DataArray { get; set; }
		public Dimension OffsetX { get; set; }
		public Dimension OffsetY { get; set; }
		public Dimension Width { get; set; }
		public Dimension Height { get; set; }
		public Dimension XDim { get; set; }

		public Int32 Aspect
		{
			get
			{
				return _aspect;
			}
			set
			{
				// Out-of-range input falls back to 3 instead of throwing: 0 or 11 becomes 3, while
				// 7 is kept.
				if ( (value < 1) || (value > 10) )
				{
					_aspect = 3;
				}
				else
				{
					_aspect = value;
				}
			}
		}

		public Int32 ColCount
		{
			get
			{
				return _colCount;
			}
			set
			{
				// Same fallback pattern with a wider range: 31 or -2 becomes 16, while 30 is kept.
				if ( (value < 1) || (value > 30) )
				{
					_colCount = 16;
				}
				else
				{
					_colCount = value;
				}
			}
		}

		public string Delimeter { get; set; }
		public bool FinalDelim { get; set; }

		public Int32 Correction { get; set; }
		#endregion

		#region Methods

		protected override int GetAppValueId
		{
			get
			{
				return RuntimeAppDefinedValue.BarcodeResult;
			}
		}

		protected override IEnumerable<Variant> GetValues()
		{
			// Each key number here must match the rvl index FromVariant reads for the same
			// property.
			yield return RuntimeAppDefinedValueBase.Create( 1, Type );
			yield return RuntimeAppDefinedValueBase.Create( 2, Data );
			yield return RuntimeAppDefinedValueBase.Create( 3, OffsetX.Twips );
			yield return RuntimeAppDefinedValueBase.Create( 4, OffsetY.Twips );
			yield return RuntimeAppDefinedValueBase.Create( 5, Width.Twips );
			yield return RuntimeAppDefinedValueBase.Create( 6, Height.Twips );
			yield return RuntimeAppDefinedValueBase.Create( 7, XDim.Inches );
			yield return RuntimeAppDefinedValueBase.Create( 8, Aspect );
			yield return RuntimeAppDefinedValueBase.Create( 9, ColCount );
			yield return RuntimeAppDefinedValueBase.Create( 10, Delimeter );
			yield return RuntimeAppDefinedValueBase.Create( 11, FinalDelim );
			yield return RuntimeAppDefinedValueBase.Create( 12, Correction );
			yield return RuntimeAppDefinedValueBase.Create( 13, DataArray );
		}

		/// <summary>
		/// Every key from 1 to 13 is read with the dictionary indexer, so the incoming list must
		/// hold all of them. Key 13 may hold no list, in which case DataArray is left null.
		/// </summary>
		public static BarcodeResultValue FromVariant(Variant value)
		{
			return CreateFrom<BarcodeResultValue>( RuntimeAppDefinedValue.BarcodeResult, value,
				delegate( IDictionary<int, Variant> rvl )
				{
					return new BarcodeResultValue
					{
						Type = GetValue<string>( rvl[ 1 ] ),
						Data = GetValue<string>( rvl[ 2 ] ),
						OffsetX = Dimension.FromTwips( GetValue<int>( rvl[ 3 ] ) ),
						OffsetY = Dimension.FromTwips( GetValue<int>( rvl[ 4 ] ) ),
						Width = Dimension.FromTwips( GetValue<int>( rvl[ 5 ] ) ),
						Height = Dimension.FromTwips( GetValue<int>( rvl[ 6 ] ) ),
						XDim = Dimension.FromInches( GetValue<double>( rvl[ 7 ] ) ),
						Aspect = GetValue<int>( rvl[ 8 ] ),
						ColCount = GetValue<int>( rvl[ 9 ] ),
						Delimeter = GetValue<string>( rvl[ 10 ] ),
						FinalDelim = GetValue<bool>( rvl[ 11 ] ),
						Correction = GetValue<int>( rvl[ 12 ] ),
						DataArray = (GetValueList<string>( rvl[ 13 ] ) == null ? null : GetValueList<string>( rvl[ 13 ] ).ToList())
	};
				} ) ;
		}

		#endregion
	}
}
