using System.Linq;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
	/// <summary>
	/// Validates input using named rules in validation engine.</summary>
	public class InputValidator : IInputValidator
	{
		private readonly string _partialRuleName;
		private readonly string _finalRuleName;
		private readonly int _maxLength;
		private readonly char[] _filterChars;
		private readonly IValidationEngine _validationEngine;

		/// <summary>
		/// InputValidator</summary>
		/// <param name="partialRuleName">validation engine rule used to test input as you type it</param>
		/// <param name="finalRuleName">validation engine rule used on the final input result</param>
		public InputValidator( string partialRuleName, string finalRuleName, IValidationEngine validationEngine )
			: this( partialRuleName, finalRuleName, 0, validationEngine )
		{
		}

		/// <summary>
		/// InputValidator</summary>
		public InputValidator( string partialRuleName, string finalRuleName, int maxLength,
							   IValidationEngine validationEngine )
			: this( partialRuleName, finalRuleName, maxLength, null, validationEngine )
		{
		}

		/// <summary>
		/// InputValidator</summary>
		/// <param name="partialRuleName">validation engine rule used to test input as you type it</param>
		/// <param name="finalRuleName">validation engine rule used on the final input result</param>
		/// <param name="maxLength">max length of validated input</param>
		/// <param name="filterChars">characters to be filtered from input (removed)</param>
		/// <param name="validationEngine">validation engine used</param>
		public InputValidator( string partialRuleName, string finalRuleName, int maxLength, string filterChars,
							   IValidationEngine validationEngine )
		{
			_partialRuleName = partialRuleName;
			_finalRuleName = finalRuleName;
			_maxLength = maxLength;
			if ( !string.IsNullOrEmpty( filterChars ) )
			{
				// Null or empty filter text leaves _filterChars null, which FilterText treats as
				// no filtering.
				_filterChars = filterChars.ToArray();
			}

			_validationEngine = validationEngine;
		}

		#region IInputValidator Members
		public bool ProcessInput( string inputText, ref string cellText, ref int selectionStart, ref int selectionLength )
		{
			inputText = FilterText( inputText );
			// If filtering removes all of the input, it is accepted without changing the cell or
			// the caret.
			if ( inputText.Length == 0 )
			{
				return true;
			}

			string cell = cellText;
			if (selectionLength > 0)
			{
				// The cell is assembled before validation, so the rules see the whole resulting
				// text, not only the typed characters.
				cell = cell.Remove( selectionStart, selectionLength );
			}
			cell = cell.Insert( selectionStart, inputText );
			// Over-long input returns true but leaves cellText, caret and selection unchanged, so
			// the keystroke is silently dropped.
			if (_maxLength > 0 && cell.Length > _maxLength)
			{
				// Exceed max length - exit silently
				return true;
			}

			ValidationContext validation = _validationEngine.ValidatePartialInput( _partialRuleName, cell );
			if (validation.IsError)
			{
				return false;
			}

			if (validation.IsTransformed)
			{
				cell = validation.InputText;
			}

			cellText = cell;
			// The caret advances by the filtered input length, even when the rule transformed the
			// cell text.
			selectionStart = selectionStart + inputText.Length;
			selectionLength = 0;
			return true;
		}

		private string FilterText( string text )
		{
			if ( _filterChars.IsNullOrEmpty() )
			{
				return text;
			}

			// Splitting on the filter characters and joining the parts removes them all, e.g.
			// "1,234" filtered on "," becomes "1234".
			string[] filtered = text.Split( _filterChars );
			return string.Join( string.Empty, filtered );
		}

		public bool ValidateInput( string text, out RuntimeValue value )
		{
			return ValidateInput( text, null, out value );
		}

		public bool ValidateInput( string text, IValidationConfirmation confirmation, out RuntimeValue value )
		{
			// Filtering happens before truncation, so _maxLength applies to the filtered text, as
			// in ProcessInput.
			text = FilterText( text );
			if ( _maxLength > 0 && text.Length > _maxLength )
			{
				text = text.Substring( 0, _maxLength );
			}

			ValidationContext validation = _validationEngine.ValidateFinalInput( _finalRuleName, text );
			value = validation.Value;
			// Without a confirmation, any error is a plain failure.
			if ( validation.IsError && confirmation != null )
			{
				if ( confirmation.Confirm( validation ) == ValidationResultState.Valid )
				{
					// Results is a stack, enumerated newest first, so this finds the initial value
					// pushed by the context constructor.
					ValidationResult result = validation.Results.First( r => r.State == ValidationResultState.InitialValue );
					// The accepted value is the original input, wrapped with the rule's value and
					// error message.
					value = RuntimeValue.CreateEnhancedValue( result.Value,
															  RuntimeValue.CreateEnhancedValue( value, validation.Message ) );
					return true;
				}
				return false;
			}

			return !validation.IsError;
		}

		public ValidationContext ValidateFinalInput( string text )
		{
			return _validationEngine.ValidateFinalInput( _finalRuleName, text );
		}

		public ValidationContext ValidateFinalInput( string text, RuntimeValue value )
		{
			return _validationEngine.ValidateFinalInput( _finalRuleName, text, value );
		}
		#endregion
	}
}
