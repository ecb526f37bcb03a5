/*
 * Describes a place to navigate to: the view, form, cell or sheet, and an optional value.
 */
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;		

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class NavigationTarget
    {
        public IUniformId ViewLocation { get; set; }
        public FormKey Form { get; set; }
        public IUniformId CellId { get; set; }
        public string SheetName { get; set; }
        public Variant Value { get; set; }
        public bool IsJTD { get; set; }
    }
}
