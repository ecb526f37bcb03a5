/*
 * Carries a commit decision together with the current value and the proposed new value; every
 * property stays settable after construction.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class CommitEditConfirmationEventArgs
    {
        public CommitEditConfirmationEventArgs(bool commit, RuntimeValue value, RuntimeValue newValue)
        {
            Commit = commit;
            Value = value;
            NewValue = newValue;
        }

        public bool Commit { get; set; }
        public RuntimeValue Value { get; set; }
        public RuntimeValue NewValue { get; set; }
    }
}
