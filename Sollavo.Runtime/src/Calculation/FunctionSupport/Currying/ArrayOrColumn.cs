/*
 * Pairs a value array with an optional 1-based column number. An entry stands for the whole array
 * when ColumnNumber is 0, or for a single column of it otherwise.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public struct ArrayOrColumn
    {
        public IValueArray Array;
        public int ColumnNumber;

        public bool HasColumn
        {
            get { return ColumnNumber > 0; }
        }

        public bool IsInvalid=>Array == null;

        /// <summary>
        /// Must have column
        /// </summary>
        public string ColumnName
        {
            get
            {                
                if (!HasColumn)
                {
                    throw new System.InvalidOperationException("Not a single column");
                }

                // ColumnNumber is 1-based, so column 2 reads ColumnNames[1].
                return Array.ColumnNames[ColumnNumber-1];
            }
        }
    }
}
