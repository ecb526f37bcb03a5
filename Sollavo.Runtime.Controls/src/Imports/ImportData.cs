using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// Represents the import data - a list of rows, with strings for cells.
    /// </summary>
    public class ImportData: List<List<string>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportData"/> class.
        /// </summary>
        public ImportData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportData"/> class.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="cols">The cols.</param>
        public ImportData(int rows, int cols)
        {
            for (int i = 0; i < rows; i++)
            {
                List<string> row = new List<string>();
                Add(row);
                for (int j = 0; j < cols; j++)
                {
                    row.Add("");
                }
            }
        }
    }
}
