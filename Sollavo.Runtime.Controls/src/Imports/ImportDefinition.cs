using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// The constructor object for an import
    /// </summary>
    public class ImportDefinition
    {
        /// <summary>
        /// The name of the signature form
        /// </summary>
        public string SignatureFormName;

        /// <summary>
        /// The form to which values are imported
        /// </summary>
        public Structure.Forms.IForm Form;

        /// <summary>
        /// the name of the array
        /// </summary>
        public string ArrayName;

        /// <summary>
        /// The array columns
        /// </summary>
        public IList<ImportColumn> Columns;
    }
}
