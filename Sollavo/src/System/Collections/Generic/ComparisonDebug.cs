namespace System.Collections.Generic
{
    /// <summary>
    /// Whether comparisons on this thread report why two values differ. On by default; code that
    /// compares only to decide something (such as merging spans) turns it off around the test.
    /// </summary>
    public static class ComparisonDebug
    {
        [ThreadStatic]
        private static bool _disabled;

        public static bool Enabled
        {
            get { return !_disabled; }
            set { _disabled = !value; }
        }
    }
}
