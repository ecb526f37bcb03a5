/*
 * Plain settable options describing a drop-down list bound to an item. They cover its source and
 * destination, the columns to display and the one to return, a mapping range, and the list type.
 * The class has no behavior of its own.
 */
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public class DropTable
    {
        public IUniformId BoundItem { get; set; }

        public bool IncludeBlank { get; set; }

        public bool LimitToList { get; set; }

        public bool EditOnly { get; set; }

        public string Source { get; set; }

        public string Destination { get; set; }

        public IEnumerable<string> DisplayColumns { get; set; }

        public string ReturnColumn { get; set; }
        
        public MatrixRange MappingRange { get; set; }

        public DropTableType DropTableType { get; set; }
    }
}
