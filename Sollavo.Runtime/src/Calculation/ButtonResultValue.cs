/*
 * Holds an on-screen button's target, value, state, label and bounds, and converts them to and
 * from a keyed list of variants tagged with the ButtonResult id. GetValues emits keys 1 to 9 and
 * FromVariant reads the same keys. Sizes travel as FullPrecision integers and are rebuilt with
 * FromFullPrecision. An unset variant yields null, not an empty button.
 */
#region Using Directives

using System.Collections.Generic;

using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

#endregion

namespace Sollavo.Runtime.Calculation
{
	public class ButtonResultValue : RuntimeAppDefinedValueBase
	{
		#region Construction

		/// <summary>
		/// No defaults are set, so Label, TargetId and Value keep their type defaults until
		/// assigned.
		/// </summary>
		public ButtonResultValue()
		{
		}
		#endregion

		#region Properties

		public IUniformId TargetId { get; set; }
		public Variant Value { get; set; }
		public bool IsMacroButton { get; set; }
		public bool IsEnabled { get; set; }
		public string Label { get; set; }

		public Dimension XOffset { get; set; }
		public Dimension YOffset { get; set; }
		public Dimension Width { get; set; }
		public Dimension Height { get; set; }
		#endregion

		#region Methods

		protected override int GetAppValueId
		{
			get
			{
				return RuntimeAppDefinedValue.ButtonResult;
			}
		}

		protected override IEnumerable<Variant> GetValues()
		{
			// The key order must match the rvl indices FromVariant reads back.
			yield return RuntimeAppDefinedValueBase.Create( 1, TargetId );
			yield return RuntimeAppDefinedValueBase.Create( 2, Value );
			yield return RuntimeAppDefinedValueBase.Create( 3, IsMacroButton );
			yield return RuntimeAppDefinedValueBase.Create( 4, IsEnabled );
			yield return RuntimeAppDefinedValueBase.Create( 5, Label );

			// Bounds are sent as FullPrecision integers, and FromVariant reads them with
			// GetValue<int>.
			yield return RuntimeAppDefinedValueBase.Create( 6, XOffset.FullPrecision );
			yield return RuntimeAppDefinedValueBase.Create( 7, YOffset.FullPrecision );
			yield return RuntimeAppDefinedValueBase.Create( 8, Width.FullPrecision );
			yield return RuntimeAppDefinedValueBase.Create( 9, Height.FullPrecision );

		}

		public static ButtonResultValue FromVariant( Variant value )
		{
			// Callers of FromVariant must handle a null result when no button value was stored.
			if ( value.IsUnset )
				return null;

			return CreateFrom<ButtonResultValue>( RuntimeAppDefinedValue.ButtonResult, value,
				  delegate(IDictionary<int, Variant> rvl)
				  {
					  return new ButtonResultValue
					  {
						  TargetId = UniformIdFromVariant( rvl[ 1 ] ),
						  Value = rvl[ 2 ],
						  IsMacroButton = GetValue<bool>( rvl[ 3 ] ),
						  IsEnabled = GetValue<bool>( rvl[ 4 ] ),
						  Label = GetValue<string>( rvl[ 5 ] ),

						  XOffset = Dimension.FromFullPrecision( GetValue<int>( rvl[ 6 ] ) ),
						  YOffset = Dimension.FromFullPrecision( GetValue<int>( rvl[ 7 ] ) ),
						  Width = Dimension.FromFullPrecision( GetValue<int>( rvl[ 8 ] ) ),
						  Height = Dimension.FromFullPrecision( GetValue<int>( rvl[ 9 ] ) )
					  };
				  } );
		}
		#endregion
	}
}
