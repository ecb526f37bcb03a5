/*
 * TextBox that filters keystrokes through an IInputValidator built from a validation engine, a
 * partial rule and a final rule. Whenever any of those three properties changes, the validator is
 * rebuilt, or dropped if any is missing or blank, which turns filtering off. Typed text, and space
 * via PreviewKeyDown, goes to the validator with the current text and selection, and accepted
 * edits are written back with the event marked handled so the TextBox does not insert the input a
 * second time. ValidateInput asks the validator to check the whole current text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Runtime.Calculation.Validation;

namespace Sollavo.Runtime.Controls
{
	public class ValidationBox : TextBox
	{
		public static readonly DependencyProperty ValidationEngineProperty = DependencyProperty.Register("ValidationEngine", typeof(IValidationEngine), typeof(ValidationBox), new FrameworkPropertyMetadata(null, OnValidationPropertyChanged));
		public static readonly DependencyProperty PartialRuleProperty = DependencyProperty.Register("PartialRule", typeof(string), typeof(ValidationBox), new FrameworkPropertyMetadata(null, OnValidationPropertyChanged));
		public static readonly DependencyProperty FinalRuleProperty = DependencyProperty.Register("FinalRule", typeof(string), typeof(ValidationBox), new FrameworkPropertyMetadata(null, OnValidationPropertyChanged));

		protected IInputValidator _inputValidator;

		protected static void OnValidationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var me = d as ValidationBox;
			if (me == null) return;
			if (me.ValidationEngine == null || string.IsNullOrWhiteSpace(me.PartialRule) || string.IsNullOrWhiteSpace(me.FinalRule))
			{
				me._inputValidator = null;
				return;
			}

			// MaxLength is read only here, so changing it later does not reach the validator until
			// one of the three properties changes.
			me._inputValidator = new InputValidator(me.PartialRule, me.FinalRule, me.MaxLength, me.ValidationEngine);
		}

		#region "Dependency Properties"

		public IValidationEngine ValidationEngine
		{
			get { return (IValidationEngine)GetValue(ValidationEngineProperty); }
			set { SetValue(ValidationEngineProperty, value); }
		}

		public string PartialRule
		{
			get { return (string)GetValue(PartialRuleProperty); }
			set { SetValue(PartialRuleProperty, value); }
		}

		public string FinalRule
		{
			get { return (string)GetValue(FinalRuleProperty); }
			set { SetValue(FinalRuleProperty, value); }
		}

		#endregion

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (e.Key == Key.Space)
			{
				e.Handled = ProcessKeyboardInput(" ");
			}
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);
			e.Handled = ProcessKeyboardInput(e.Text);
		}

		protected virtual bool ProcessKeyboardInput(string enteredText)
		{
			if (!ShouldProcessKeyboardInput(enteredText)) return false;
			return ValidateKeyboardInput(enteredText);
		}

		protected bool ShouldProcessKeyboardInput(string enteredText)
		{
			if (_inputValidator == null) return false;
			// Enter is never filtered and keeps its usual TextBox behavior.
			if (enteredText == "\r" || enteredText == "\n") return false;
			return true;
		}

		protected bool ValidateKeyboardInput(string enteredText)
		{
			string inputText = Text;
			int selectionStart = SelectionStart;
			int selectionLength = SelectionLength;
			// ProcessInput works on copies passed by ref; they are applied only when it returns
			// true, otherwise the event stays unhandled and the TextBox processes the input
			// itself.
			if (_inputValidator.ProcessInput(enteredText, ref inputText, ref selectionStart, ref selectionLength))
			{
				Text = inputText;
				SelectionStart = selectionStart;
				SelectionLength = selectionLength;
				return true;
			}
			return false;
		}

		public bool ValidateInput()
		{
			// Without a validator any text counts as valid; the value produced by ValidateInput is
			// discarded.
			if (_inputValidator == null) return true;

			Calculation.Values.RuntimeValue rtt;
			return _inputValidator.ValidateInput(Text, out rtt);
		}
	}
}
