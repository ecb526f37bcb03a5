/*
 * Shared string names for runtime variables, formset status fields and a system info switch.
 */
namespace Sollavo.Runtime
{
    public static class RuntimeNameConstants
    {
        public const string ReturnFakeSystemInfo  = "FakeSystemInfo" ;
        /// <summary>
        /// Each prefix ends with a dot, so callers append the variable name directly after it.
        /// </summary>
        public const string FormsetVarPrefix = "FormsetVar.";
        public const string FormVarPrefix = "FormVar.";
        public const string ActiveFormVariableName = "ActiveForm";
        public const string PriorActiveFormVariableName = "PriorActiveForm";
        public const string FormsetCompletedDateName = "CompletedDate";
        public const string FormsetCompleteName = "Complete";
    }
}
