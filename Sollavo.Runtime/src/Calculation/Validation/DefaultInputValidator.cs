/*
 * Treats any typed text as acceptable. Keystrokes replace the current selection without checks,
 * and a finished entry becomes the first of double, int or bool that parses, or else stays a
 * string.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Validation
{
	/// <summary>
	/// Basic input validation</summary>
	public class DefaultInputValidator : IInputValidator
	{
		/// <summary>
		/// DefaultInputValidator</summary>
		public DefaultInputValidator( ICell cell )
		{
		}

		/// <summary>
		/// Process Input</summary>
		public bool ProcessInput( string inputText, ref string cellText, ref int selectionStart,
								  ref int selectionLength )
		{
			// Replaces the selected span with the input and puts the caret just after it. For
			// example, "abcd" with start 1, length 2 and input "X" becomes "aXd" with start 2 and
			// length 0.
			string cell = cellText;
			cell = cell.Remove( selectionStart, selectionLength );
			cell = cell.Insert( selectionStart, inputText );
			cellText = cell;
			selectionStart = selectionStart + inputText.Length;
			selectionLength = 0;
			return true;
		}

		/// <summary>
		/// Validate Input</summary>
		public bool ValidateInput( string textEntry, out RuntimeValue value )
		{
			bool b;
			int i;
			double d;
			// Parsing uses the current culture. Text that no parse accepts becomes a string value,
			// so the method returns true for every input.
			if ( double.TryParse( textEntry, out d ) )
			{
				value = RuntimeValue.Create( d );
			}
			else if ( int.TryParse( textEntry, out i ) )
			{
				value = RuntimeValue.Create( i );
			}
			else if ( bool.TryParse( textEntry, out b ) )
			{
				value = RuntimeValue.Create( b );
			}
			else
			{
				value = RuntimeValue.Create( textEntry );
			}

			return true;
		}

		public bool ValidateInput( string text, IValidationConfirmation confirmation, out RuntimeValue value )
		{
			return ValidateInput( text, out value );
		}

		public ValidationContext ValidateFinalInput( string text )
		{
			throw new System.NotSupportedException();
		}

		public ValidationContext ValidateFinalInput( string text, RuntimeValue value )
		{
			throw new System.NotSupportedException();
		}
	}
}
