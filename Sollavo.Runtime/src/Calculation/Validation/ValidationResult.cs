/*
 * Outcome of one rule: the text to show, the RuntimeValue produced and, for failures, a message
 * and a classification. The properties are set only at construction. State comes from the factory
 * used, while IsError follows Value.IsError, so CreateError marks both through its error value.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Validation
    {
    public class ValidationResult
        {
        public ValidationResult( ValidationResultState state, string text, RuntimeValue value )
            {
            State = state;

            InputText = text;
            Value = value;

            ErrorClassification = string.Empty;
            Message = string.Empty;
            }

        public string InputText { get; private set; }
        public RuntimeValue Value { get; private set; }
        public string Message { get; private set; }
        public bool IsError { get { return Value.IsError; } }
        public string ErrorClassification { get; private set; }

        public ValidationResultState State { get; private set; }

        public static ValidationResult Create( string input, RuntimeValue value )
            {
            return new ValidationResult(ValidationResultState.Valid, input, value );
            }

        public static ValidationResult CreateError( string input, RuntimeValue error, string message, string classification = "Default" )
            {
            return new ValidationResult(ValidationResultState.Invalid, input, error)
                {
                    Message = message, 
                    ErrorClassification = classification
                    };
            }

        /// <summary>
        /// Uses RuntimeErrorInvalidValue; the engine's error for a missing rule calls the other
        /// overload with RuntimeErrorInvalidReference instead.
        /// </summary>
        public static ValidationResult CreateError(string input, string message, string classification = "Default")
            {
            return CreateError( input, RuntimeValue.RuntimeErrorInvalidValue, message, classification );
            }
        }
    }
