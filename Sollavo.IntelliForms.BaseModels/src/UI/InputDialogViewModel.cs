/*
 * Holds the caption, message, input text and validation settings for a text input dialog, and its
 * Input property raises a change notification on every set. The shorter constructors start with
 * empty input, with or without a rule provider. Every constructor builds the validation engine
 * from the given provider, which may be null, and starts with empty partial and final rules and
 * MaxLength 0.
 */
using System;
using System.Windows;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BaseModels.UI
{
	public class InputDialogViewModel : BaseModel, IStandardDialogViewModel
	{
		private string _input;

		public InputDialogViewModel(string caption, string message, string initialInput, IValidationRuleProvider ruleProvider = null)
		{
			Caption = caption;
			Message = message;
			Input = initialInput;

			PartialRule = String.Empty;
			FinalRule = String.Empty;

			Engine = ValidationEngine.CreateDefaultRuleBasedEngine(ruleProvider);
			MaxLength = 0;
		}

		public InputDialogViewModel(string caption, string message)
			: this(caption, message, String.Empty)
		{
		}

		public InputDialogViewModel(string caption, string message, IValidationRuleProvider ruleProvider)
			: this(caption, message, String.Empty, ruleProvider)
		{
		}

		public int MaxLength { get; set; }

		public string Caption { get; private set; }

		public string Message { get; private set; }

		public string ErrorMessage { get; set; }

		public FrameworkElement ContentIcon { get; set; }

		public string Input
		{
			get { return _input; }
			set
			{
				_input = value; 
				OnPropertyChanged("Input");
			}
		}

		public string InputTitle { get; set; }

		/// <summary>
		/// Computed on each read and never announced, so changing InputTitle later does not by
		/// itself update a binding to this property.
		/// </summary>
		public Visibility InputVisibility { get { return InputTitle.IsNullOrEmpty() ? Visibility.Collapsed : Visibility.Visible; } }

		public string PartialRule { get; set; }

		public string FinalRule { get; set; }

		public IValidationEngine Engine { get; private set; }

		public object SelectedOption { get; set; }
		
		public MetadataKey DialogDisableKey { get; set; }
	}
}
