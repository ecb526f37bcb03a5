/*
 * Holds the state the input dialog binds to: caption, message, the typed Input, an optional title
 * and icon, and a validation engine. Both shorter constructors chain to the full one with an empty
 * starting input, so Input is never left unset at creation. Engine is built once, in the
 * constructor, from the optional rule provider, which may be null. PartialRule and FinalRule start
 * out empty and can be set afterwards.
 */
namespace Sollavo.Taxes.UI
{
    using System;
    using System.Windows;

    using Sollavo.Runtime.Calculation.Validation;
    using Sollavo.UI.Wpf.UI;

    public class SimpleInputDialogViewModel : StandardDialogViewModel
    {
        /// <summary>
        /// The caption and message are fixed after construction. ErrorMessage, InputTitle,
        /// ContentIcon and the rules can still be set by the caller before the dialog is shown.
        /// </summary>
        public SimpleInputDialogViewModel(string caption, string message, string initialInput, IValidationRuleProvider ruleProvider = null)
        {
            this.Caption = caption;
            this.Message = message;
            this.Input = initialInput;
            this.PartialRule = string.Empty;
            this.FinalRule = string.Empty;

            // ruleProvider is handed through unchanged, including null, and the factory decides
            // what to do with it.
            IValidationEngine validationEngine = ValidationEngine.CreateDefaultRuleBasedEngine(ruleProvider);
            this.Engine = validationEngine;
        }

        public SimpleInputDialogViewModel(string caption, string message)
            : this(caption, message, string.Empty, null)
        {
        }

        public SimpleInputDialogViewModel(string caption, string message, IValidationRuleProvider ruleProvider)
            : this(caption, message, string.Empty, ruleProvider)
        {
        }

        public string Caption { get; private set; }
        public string Message { get; private set; }
        public string ErrorMessage { get; set; }
        public FrameworkElement ContentIcon { get; set; }
        /// <summary>
        /// After a confirmed dialog, SimpleInputDialog.ShowDialog returns this value as the result.
        /// </summary>
        public string Input { get; set; }
        public string InputTitle { get; set; }

        /// <summary>
        /// A non-empty InputTitle yields Visible; otherwise Collapsed, which removes its layout space.
        /// </summary>
        public Visibility InputVisibility
        {
            get
            {
                if (!this.InputTitle.IsNullOrEmpty())
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public string PartialRule { get; set; }
        public string FinalRule { get; set; }

        public IValidationEngine Engine { get; private set; }
    }
}
