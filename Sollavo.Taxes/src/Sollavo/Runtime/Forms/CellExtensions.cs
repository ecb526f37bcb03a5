namespace Sollavo.Runtime.Forms
{
	using Sollavo.Core;
	using Sollavo.Runtime.Calculation.Values;
	using Sollavo.Runtime.Structure.Forms;
	using Sollavo.Runtime.Structure.Forms.Common;
	using System;
	using System.Text;

	/// <summary>
	/// Provides Sollavo Runtime ICell extensions
	/// </summary>
	public static class CellExtensions
	{
		/// <summary>
		/// Gets the cell's value as a date
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's value as a date.</returns>
		public static DateTime? ValueAsDate( this ICell cell )
		{
			// A missing cell or value gives null rather than a default date, so callers can tell
			// "no date" from a real one.
			if ( cell == null || cell.Value == null ) return null;

			var cellValue = cell.Value;
			// A numeric cell is read as a date directly; only non-numeric values go through text
			// parsing.
			if ( cellValue.IsDouble ) return cellValue.AsDateTime;
			// Parsing is fixed to en-US so month/day order does not follow the machine's culture:
			// "03/04/2024" is always March 4.
			if ( DateTime.TryParse( cellValue.AsString, new System.Globalization.CultureInfo( "en-US" ), System.Globalization.DateTimeStyles.None, out DateTime result ) ) return result;
			return null;
		}

		/// <summary>
		/// Gets the cell's value as a boolean
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's value as a boolean.</returns>
		public static bool? ValueAsBoolean( this ICell cell )
		{
			if ( cell == null || cell.Value == null ) return null;
			var cellValue = cell.Value;
			if ( cellValue.IsBool ) return cellValue.AsBool;
			// Any non-zero number counts as true, so 2 or -1 read as true just like 1.
			if ( cellValue.IsInt32 ) return cellValue.AsInt32 != 0;
			if ( cellValue.IsDouble ) return cellValue.AsDouble != 0;
			// Text must parse as a boolean word; an "X" checkbox value falls through to null here.
			if ( bool.TryParse( cellValue.AsString, out bool result ) ) return result;
			return null;
		}

		/// <summary>
		/// Gets the cell's value as a double
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's value as a double.</returns>
		public static double? ValueAsDouble( this ICell cell )
		{
			if ( cell == null || cell.Value == null ) return null;

			var cellValue = cell.Value;
			if ( cellValue.IsDouble ) return cellValue.AsDouble;
			// Text is parsed with the current culture, unlike ValueAsDate, so decimal separators
			// follow the machine's settings.
			if ( double.TryParse( cellValue.AsString, out double result ) ) return result;
			return null;
		}

		/// <summary>
		/// Gets the cell's value as a decimal
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's value as a decimal.</returns>
		public static decimal? ValueAsDecimal( this ICell cell )
		{
			// Null and unparsable cells come back as null through ValueAsDouble.
			double? value = cell.ValueAsDouble();
			if ( !value.HasValue ) return null;

			return Convert.ToDecimal( value.Value );
		}

		/// <summary>
		/// Gets the cell's value as an integer
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's value as an integer.</returns>
		public static int? ValueAsInt( this ICell cell )
		{
			double? value = cell.ValueAsDouble();
			if ( !value.HasValue ) return null;
			// Truncation drops the fraction toward zero: 2.9 gives 2 and -2.9 gives -2. A double
			// beyond the int range does not give a meaningful result.
			return ( int ) Math.Truncate( value.Value );
		}

		/// <summary>
		/// Gets the cell's value as a string and optionally trims it
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The cell's string.</returns>
		public static string ValueAsString( this ICell cell, bool trim = false )
		{
			// Unlike the other readers, a missing cell gives an empty string rather than null.
			if ( cell == null || cell.Value == null ) return string.Empty;

			var cellValue = cell.Value;
			if ( cellValue.IsEmpty ) return string.Empty;
			return trim ? cellValue.AsString.Trim() : cellValue.AsString;
		}
		/// <summary>
		/// SetValueToString
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="value"></param>
		public static void SetValueToString( this ICell cell, string value )
		{
			if ( cell == null ) return;
			// A null value is stored as an empty string so the cell never holds null text.
			cell.Value = value ?? string.Empty;
		}

		/// <summary>
		/// Boolian value to string of X or nothing, not matter the type it will convert it to string
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <param name="value">the value to judge that if it x or null</param>
		public static void SetValueForCheckbox( this ICell cell, bool value )
		{
			if ( cell == null ) return;
			// Checkboxes store "X" when checked and an empty string when not; IsCheckboxChecked
			// relies on this exact "X".
			cell.Value = value ? "X" : string.Empty;
		}

		/// <summary>
		/// Determines whether the cell's value is checked.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>Whether the cell's value is 'X'.</returns>
		public static bool IsCheckboxChecked( this ICell cell )
		{
			// The match is exact and case-sensitive, so "x" or " X" read as unchecked.
			return cell.Value != null && cell.Value.AsString == "X";
		}

		/// <summary>
		/// Gets the character representation of the cell's column .
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The character representation of the cell's column.</returns>
		public static string ColumnCharacter( this ICell cell )
		{
			// Columns are 1-based; the shift makes column 1 map to "A". Example: column 28 gives
			// 27, quotient 1 and remainder 1, which is "AB".
			int number = cell.Col - 1;
			int quotient = number / 26;
			int remainder = number % 26;

			StringBuilder builder = new StringBuilder( 2 );

			// Only up to two letters are produced; past column 702 the first character runs beyond
			// "Z".
			if ( quotient > 0 )
			{
				builder.Append( ( char ) ( 65 + quotient - 1 ) );
			}

			builder.Append( ( char ) ( 65 + remainder ) );

			return builder.ToString();
		}

		/// <summary>
		/// Gets the cell's the absolute address.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>The string representation of the cell's absolute address.</returns>
		public static string AbsoluteAddress( this ICell cell )
		{
			var absoluteAddress = new StringBuilder();
			// Produces a spreadsheet-style absolute reference such as "$AB$5".
			absoluteAddress.Append( "$" );
			absoluteAddress.Append( cell.ColumnCharacter() );
			absoluteAddress.Append( "$" );
			absoluteAddress.Append( cell.Row );
			return absoluteAddress.ToString();
		}

	}
}
