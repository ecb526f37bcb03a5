using System;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// An import column definition.
    /// </summary>
    public class ImportColumn
    {
        /// <summary>
        /// The name of the column.
        /// </summary>
        public string Name;

        /// <summary>
        /// The text to display.
        /// </summary>
        public string Text;

        /// <summary>
        /// The mapped type of the column.
        /// </summary>
        public Type Type;
    }
}
