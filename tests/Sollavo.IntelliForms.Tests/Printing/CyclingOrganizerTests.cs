/*
 * Builds cycling worksheet items for one form and checks the filtering and order that
 * SwitchableCollateOrganizer applies to them. It then checks how PageSelection parses a page
 * specification. The test sheets share one CycleRange and differ only in their allow-print flags,
 * which feed a CyclingPageMayPrintResolver that starts at the range's start index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.Printing.Cycling;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Standard;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Structure.Forms.Common;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Printing
{
    /// <summary>
    /// A client's cycling worksheets are expanded into one page per permitted cycle instance and
    /// ordered by the organizer that PrintContext prints with (SwitchableCollateOrganizer).
    /// </summary>
    public class CyclingOrganizerTests
    {
        private sealed class Cycle : CycleRange
        {
            /// <summary>
            /// Fills in the rest of the base constructor, so tests give only the cycle, the start
            /// and the total.
            /// </summary>
            public Cycle(int cycle, int start, int total) : base(cycle, start, total, null, null, null, "Wkst")
            {
            }
        }

        private static PrintableCyclingSheet Sheet(string areaId, FormKey form, CycleRange range, params bool[] allowPrint)
        {
            // allowPrint[i] is read as the flag for instance StartIndex + i: with start 1, flags
            // true, false, true permit instances 1 and 3, as the expected output shows.
            var resolvers = new Lazy<IEnumerable<CyclingPageMayPrintResolver>>(() => new[] { new CyclingPageMayPrintResolver(range.StartIndex, allowPrint) });
            return new PrintableCyclingSheet(areaId, resolvers, form, new SheetPrintArea(areaId), null,
                new PrintableItemGroup(areaId), PageCategory.Worksheet, range);
        }

        [Fact]
        public void CycledPagesPrintOnlyAllowedInstancesPageByPageWithinEachForm()
        {
            var form = new FormKey("F1040", 1);
            var range = new Cycle(1, 1, 3);
            var items = new IPrintableItemBase[]
            {
                Sheet("Wkst2", form, range, true, true, true),
                Sheet("Wkst1", form, range, true, false, true),   // instance 2 is not printed
                new PrintableItemGroup("Statement"),               // a non-cycling page starts a new group
                Sheet("Wkst3", form, range, false, true, false),
            };

            var printed = new SwitchableCollateOrganizer().Organize(items)
                .Select(i => i is PrintableCycleInstance c ? $"{c.PrintArea.Id}#{c.Instance}" : i.Name)
                .ToList();

            // Within the first group, sheets come out sorted by area id (Wkst1 before Wkst2), each
            // with its permitted instances in ascending order; Wkst3 keeps only instance 2, its
            // one true flag.
            Assert.Equal(new[] { "Wkst1#1", "Wkst1#3", "Wkst2#1", "Wkst2#2", "Wkst2#3", "Statement", "Wkst3#2" }, printed);
        }

        [Fact]
        public void PrintThesePagesNamesPagesAndRangesAnd999MeansAll()
        {
            var selection = new PageSelection { PagesSpecification = "1,x,3:5" };
            Assert.False(selection.AllPages);
            // The non-numeric entry x is dropped, and 3:5 expands inclusively to 3, 4 and 5.
            Assert.Equal(new[] { 1, 3, 4, 5 }, selection.Pages);

            // A specification of 999 switches to all pages, and Pages then becomes null rather
            // than a list.
            selection.PagesSpecification = "999";
            Assert.True(selection.AllPages);
            Assert.Null(selection.Pages);
        }
    }
}
