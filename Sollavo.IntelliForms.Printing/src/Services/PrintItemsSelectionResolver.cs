/*
 * Works out a three-state print selection for a tree of printable items. A leaf counts as selected
 * when its category is ReadOnly or Mandatory, or when its ShouldPrint flag is set. A group
 * combines its children recursively.
 */
using System.Linq;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.IntelliForms.Printing.Services
{
    public class PrintItemsSelectionResolver : IPrintSelectionResolver
    {
        public bool? ResolveSelection(IPrintableItemBase item)
        {
            if (item is PrintableItemGroup group)
            {
                var indeterminate = false;
                var selected = false;
                var unselected = false;
                // TakeWhile stops once all three outcomes have been seen, because the result can
                // no longer change. ToList forces the lazy query to run.
                group.Items.TakeWhile(i =>
                {
                    var res = ResolveSelection(i);
                    indeterminate |= res == null;
                    selected |= res == true;
                    unselected |= res == false;
                    return !(indeterminate && selected && unselected);
                }).ToList();

                // For example, children true and false give null. An empty group sets no flags and
                // gives false.
                return indeterminate || (selected && unselected) ? null : (bool?)selected;
            }

            var printable = item;
            // A null item is not a group, so it reaches this check and counts as unselected.
            if (printable == null)
            {
                return false;
            }

            return printable.GroupCategory == PrintGroupCategory.ReadOnly ||
                   printable.GroupCategory == PrintGroupCategory.Mandatory ||
                   printable.ShouldPrint;
        }
    }
}
