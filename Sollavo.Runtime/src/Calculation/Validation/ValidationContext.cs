using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
	/// <summary>Context of a validation call, including the results of rules ran against the input and any error/warning messages.</summary>
	public class ValidationContext
	{
		/// <summary>
		/// A stack, so Peek gives the most recent result; errors are queued so Message reports the
		/// first error.
		/// </summary>
		private readonly Stack<ValidationResult> _results = new Stack<ValidationResult>();
		private readonly Queue<ValidationResult> _errors = new Queue<ValidationResult>();

		/// <summary>ValidationContext</summary>
		public ValidationContext( string text )
		{
			OriginalText = text;
			// Every context starts with an initial-value result, so Peek on _results never runs on
			// an empty stack.
			Add( new ValidationResult( ValidationResultState.InitialValue, text,
									   RuntimeValue.Create( text ) ) );
		}

		/// <summary>ValidationContext</summary>
		public ValidationContext( string text, RuntimeValue value )
		{
			OriginalText = text;
			Add( new ValidationResult( ValidationResultState.InitialValue, text, value ) );
		}

		/// <summary>OriginalText</summary>
		public string OriginalText { get; private set; }

		/// <summary>FirstResult</summary>
		/// <remarks>
		/// The result of the last rule to be evaluated, regardless of success or failure.
		/// </remarks>
		public ValidationResult FirstResult
		{
			get { return _results.Count == 0 ? null : _results.Peek(); }
		}

		/// <summary>InputText</summary>
		public string InputText
		{
			get { return _results.Peek().InputText; }
		}

		/// <summary>IsTransformed</summary>
		public bool IsTransformed
		{
			// A rule that changed the text makes IsTransformed true. Null original text throws
			// here.
			get { return !OriginalText.Equals( InputText ); }
		}

		/// <summary>Value</summary>
		public RuntimeValue Value
		{
			get { return _results.Peek().Value; }
		}

		/// <summary>Message</summary>
		public string Message
		{
			// The first error added, not the latest, supplies the message and classification.
			get { return IsError ? _errors.Peek().Message : string.Empty; }
		}
		/// <summary>IsError</summary>
		public bool IsError
		{
			get { return _errors.Count > 0; }
		}

		/// <summary>ErrorClassification</summary>
		public string ErrorClassification
		{
			get { return IsError ? _errors.Peek().ErrorClassification : string.Empty; }
		}

		/// <summary>State</summary>
		public ValidationResultState State
		{
			get { return _results.Peek().State; }
		}

		/// <summary>Results</summary>
		public IEnumerable<ValidationResult> Results
		{
			get { return _results; }
		}

		/// <summary>Add</summary>
		public ValidationContext Add( ValidationResult result )
		{
			_results.Push( result );
			// Every result goes on the stack; error results are also queued, so IsError stays true
			// once any error is added.
			if ( result.IsError )
			{
				_errors.Enqueue( result );
			}
			return this;
		}

		/// <summary>Add an error result of the default classification</summary>
		/// <param name="input">The input for which the error was detected</param>
		/// <param name="message">The message describing the error</param>
		public ValidationContext AddError(string input, string message)
		{
			return Add(ValidationResult.CreateError(input, message, "Default"));
		}

	}


}
