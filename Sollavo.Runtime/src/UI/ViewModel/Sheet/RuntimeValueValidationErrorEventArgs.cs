/*
 * Carries a runtime value that failed validation together with the proposed new value, plus an
 * IgnoreError flag. The constructor sets all three, and they stay settable afterwards.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class RuntimeValueValidationErrorEventArgs
    {
        public RuntimeValueValidationErrorEventArgs(bool ignoreError, RuntimeValue value, RuntimeValue newValue)
        {

            IgnoreError = ignoreError;
            Value = value;
            NewValue = newValue;
        }

        public bool IgnoreError { get; set; }
        public RuntimeValue Value { get; set; }
        public RuntimeValue NewValue { get; set; }
    }
}
