/*
 * Combines booleans as a short-circuiting AND or OR. The one-argument constructor starts Value at
 * true for AND and false for OR. A false under AND or a true under OR sets IsFinal and fixes
 * Value, and Include ignores every later input.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Helper class for ArrayVer and ArrayVerBoth
    /// </summary>
    internal class ArrayVerResult
    {
        public bool IsFinal { get; private set; }
        public bool UseAndOperation { get; private set; }
        public bool Value { get; private set; }

        public ArrayVerResult(bool useAndOperation)
        {
            UseAndOperation = useAndOperation;
            Value = useAndOperation;
        }

        public ArrayVerResult(bool useAndOperation, bool value)
        {
            UseAndOperation = useAndOperation;
            Value = value;
        }

        public void Include(bool value)
        {
            if (IsFinal) return;

            if (UseAndOperation && !value)
            {
                IsFinal = true;
                Value = false;
            }
            else if (!UseAndOperation & value)
            {
                IsFinal = true;
                Value = true;
            }
        }

    }
}
