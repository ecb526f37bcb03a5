/*
 * Supplies the comparer for cycle instances within a group, choosing for each pair between the
 * instance-collating and page-collating organizers' orderings.
 */
using System;

using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.IntelliForms.Printing.Cycling
{
    public class SwitchableCollateOrganizer : CycleOrganizerBase
    {
        private static readonly CollateCycleInstanceOrganizer _instanceOrganizer = new CollateCycleInstanceOrganizer();
        private static readonly CollatePageOrganizer _pageOrganizer = new CollatePageOrganizer();

        /// <summary>
        /// Lower cycle numbers come first. Within a cycle only x's CollateMode is checked: Off uses
        /// the instance order, while Collate or any difference in name or form key name uses the
        /// page order. All remaining pairs fall back to the instance order.
        /// </summary>
        private static readonly Func<PrintableCycleInstance, PrintableCycleInstance, int> _comparer = (x, y) =>
        {
            if (x.CycleRange.Cycle != y.CycleRange.Cycle)
                return x.CycleRange.Cycle.CompareTo(y.CycleRange.Cycle);
            if (x.CollateMode == CycleMode.Off)
                return _instanceOrganizer.Comparer(x, y);
            if (x.CollateMode == CycleMode.Collate || x.Name != y.Name || y.FormKey.Name != x.FormKey.Name)
                return _pageOrganizer.Comparer(x, y);
            return _instanceOrganizer.Comparer(x, y);
        };

        public override Func<PrintableCycleInstance, PrintableCycleInstance, int> Comparer => _comparer;
    }
}
