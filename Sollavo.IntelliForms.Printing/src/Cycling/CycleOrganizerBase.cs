/*
 * Reorders printable items by expanding each cycling sheet into its cycle instances, tagging every
 * resulting item with a group number, then sorting by that number and, inside a group, by the
 * Comparer a subclass supplies. Group numbers follow input order. Every non-instance item gets a
 * group of its own, and consecutive instances share one group until the form key or page category
 * changes. LINQ's OrderBy is a stable sort and group numbers only rise, so groups keep their input
 * order and only instances within a run are reordered.
 */
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Presentation;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollavo.IntelliForms.Printing.Cycling
{
    public abstract class CycleOrganizerBase : IPrintableItemOrganizer
    {
        protected CycleOrganizerBase()
        {
        }

        protected static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        /// <summary>
        /// Orders two cycle instances of the same group. It is only reached for pairs that share a
        /// group number, so it never sees non-instance items.
        /// </summary>
        public abstract Func<PrintableCycleInstance, PrintableCycleInstance, int> Comparer { get; }

        /// <summary>
        /// Example: plain sheet A, then cycling sheet B expanding to b1 and b2 with equal form key
        /// and page category, then plain sheet C get groups 1, 2, 2, 3. The result is A, then b1
        /// and b2 in Comparer order, then C.
        /// </summary>
        public IEnumerable<IPrintableItemBase> Organize(IEnumerable<IPrintableItemBase> items)
        {
            return GroupingFunction(items).OrderBy(i => i, new SortComparer(Comparer)).Select(i => i.Item);
        }

        private IEnumerable<Sort<IPrintableItemBase>> GroupingFunction(IEnumerable<IPrintableItemBase> items)
        {
            // The counter is local to each enumeration because GroupingFunction is a lazy
            // iterator, so numbering restarts every time the result of Organize is enumerated.
            var group = 0;
            var e = items.GetEnumerator();

            PrintableCycleInstance lastInstance = null;

            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Name, Page Category, Cycle, Instance, Collate, PrintArea.Id, Group");
            }

            while (e.MoveNext())
            {
                var item = e.Current as PrintableCyclingSheet;

                // A non-cycling item is wrapped in a one-element sequence so that both kinds pass
                // through the same inner loop, and the expanded enumerator is disposed after each
                // item.
                using (var expandedEnumerator = item != null
                    ? item.ExpandCyclingInstances().GetEnumerator()
                    : new List<IPrintableItemBase> { e.Current }.AsEnumerable().GetEnumerator())
                {
                    while (expandedEnumerator.MoveNext())
                    {
                        var instance = expandedEnumerator.Current as PrintableCycleInstance;

                        // A non-instance item always opens a new group and clears lastInstance, so
                        // the next instance also starts a fresh group instead of joining the run
                        // before this item.
                        if (instance == null)
                        {
                            group++;
                            lastInstance = null;
                            if (Logger.IsTraceEnabled)
                            {
                                Logger.Trace("\"{0}\", {1}, {2}, {3}, {4}, {5}, {6}", expandedEnumerator.Current.Name, expandedEnumerator.Current.PageCategory, "", "", "", "", group);
                            }
                        }
                        else
                        {
                            // A new group starts at the first instance of a run or when the form
                            // key or page category differs from the previous instance. Adjacent
                            // instances from different cycling sheets with matching keys therefore
                            // stay in one group.
                            if (lastInstance == null || instance.FormKey != lastInstance.FormKey || instance.PageCategory != lastInstance.PageCategory)
                            {
                                group++;
                            }
                            lastInstance = instance;
                            if (Logger.IsTraceEnabled)
                            {
                                Logger.Trace("\"{0}\", {1}, {2}, {3}, {4}, {5}, {6}", expandedEnumerator.Current.Name, expandedEnumerator.Current.PageCategory, instance.CycleRange.Cycle, instance.Instance, instance.CollateMode, instance.PrintArea.Id, group);
                            }
                        }
                        yield return new Sort<IPrintableItemBase>
                        {
                            Item = expandedEnumerator.Current,
                            PrimaryKey = group
                        };
                    }
                }
            }
        }

        protected static IComparer<ISheetPrintArea> _printAreaComparer = new PrintAreaComparer();

        private class PrintAreaComparer : IComparer<ISheetPrintArea>
        {
            /// <summary>
            /// Captures the first digit run that follows at least one non-digit, so an id like
            /// "Area12" yields 12. An id without such a run makes GetPrintIndex throw.
            /// </summary>
            private static readonly Regex PrintAreaSeparator = new Regex(@"\D+(\d+)", RegexOptions.Compiled, Constants.RegexTimeout);

            private int GetPrintIndex(string id)
            {
                var printAreaIndexer = PrintAreaSeparator.Match(id);
                if (!printAreaIndexer.Success)
                {
                    throw new InvalidOperationException(string.Format("Failed to identify index of print area {0}", id));
                }
                return int.Parse(printAreaIndexer.Groups[1].Value);
            }

            public int Compare(ISheetPrintArea x, ISheetPrintArea y)
            {
                // Print areas are ordered by that numeric index rather than by the id string, so
                // index 2 sorts before index 10.
                return GetPrintIndex(x.Id).CompareTo(GetPrintIndex(y.Id));
            }
        }

        private class Sort<T> where T : class
        {
            public T Item;
            public int PrimaryKey;
        }

        private class SortComparer : IComparer<Sort<IPrintableItemBase>>
        {
            private readonly Func<PrintableCycleInstance, PrintableCycleInstance, int> _comparer;

            public SortComparer(Func<PrintableCycleInstance, PrintableCycleInstance, int> comparer)
            {
                _comparer = comparer;
            }

            public int Compare(Sort<IPrintableItemBase> x, Sort<IPrintableItemBase> y)
            {
                // The reference check comes first, so an item compared with itself returns 0
                // before the type check. Non-instance items sit alone in their group, so this is
                // the only same-key comparison they reach.
                if (x == y) return 0;
                if (x.PrimaryKey != y.PrimaryKey)
                    return x.PrimaryKey.CompareTo(y.PrimaryKey);

                var left = x.Item as PrintableCycleInstance;
                var right = y.Item as PrintableCycleInstance;
                if (left == null || right == null)
                {
                    throw new InvalidOperationException("GroupingFunction assigned the same Key to items that were not of type PrintableCycleInstance.");
                }

                return _comparer(left, right);
            }
        }
    }
}
