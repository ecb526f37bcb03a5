/*
 * The first test tracks a History<string> through its points and its Navigated events. The second
 * copies formset data with FormsetDataDuplicator, once with SkipForms and once without. The
 * duplication test initializes the Runtime module before it creates any formset data.
 */
extern alias Runtime;

using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Taxes;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Taxes
{
    /// <summary>
    /// A return's history goes back and forward, and a return's data is copied without its forms
    /// as FormsetDuplicator copies it.
    /// </summary>
    public class HistoryAndDuplicationTests
    {
        [Fact]
        public void HistoryGoesBackAndForwardAndANewPointDropsTheForwardPath()
        {
            var history = new History<string>();
            var moves = new List<Tuple<HistoryNavigateDirection, string>>();
            // Records the direction and data of each point reached. Only the three navigations
            // below add entries; adding points raises none.
            history.Navigated += (s, e) => moves.Add(Tuple.Create(e.Direction, e.HistoryPoint.Data));

            history.AddHistoryPoint("1040");
            history.AddHistoryPoint("Sch A");
            history.AddHistoryPoint("Sch B");
            history.AddHistoryPoint("Sch B");   // equal to the current point: kept once

            Assert.Equal(new[] { "1040", "Sch A", "Sch B" }, history.HistoryPoints.Select(p => p.Data));
            // Going back from Sch B returns the point before it, Sch A.
            Assert.Equal("Sch A", history.NavigateBackward().Data);
            Assert.Equal("1040", history.NavigateBackward().Data);
            Assert.False(history.CanNavigateBackward);
            // At the first point, a further backward move throws instead of returning null.
            Assert.Throws<InvalidOperationException>(() => history.NavigateBackward());
            Assert.Equal("Sch A", history.NavigateForward().Data);
            Assert.True(history.CurrentHistoryPoint.IsCurrent);

            // Adding at Sch A, with Sch B still ahead, drops Sch B and appends W2 after the
            // current point.
            history.AddHistoryPoint("W2");
            Assert.Equal(new[] { "1040", "Sch A", "W2" }, history.HistoryPoints.Select(p => p.Data));
            Assert.False(history.CanNavigateForward);
            Assert.Equal(new[] { HistoryNavigateDirection.Backward, HistoryNavigateDirection.Backward, HistoryNavigateDirection.Forward },
                moves.Select(m => m.Item1));
        }

        [Fact]
        public void DuplicateCopiesTheReturnDataWithoutItsFormsUnderANewId()
        {
            // FormsetDuplicator copies the return's data as below and builds the copy through the
            // formset factory, whose formsets need WPF; the copy of the data is tested here.
            Runtime::ModuleInitializer.Initialize();
            var id = new FormsetId(Guid.NewGuid());
            var data = new FormsetDataFactory().Create(id.ToString());
            // One metadata value and one form are set, so the copy can be checked both for data
            // that is kept and for forms that are skipped.
            data.MetadataValues.GetOrCreateItem(FormsetMetadata.FormsetLocation, out _).Value = "returns/doe.tax";
            data.Forms.GetOrCreateItem(new FormKey("F1040", 1), out _);

            var copy = new FormsetDataDuplicator().DuplicateFormset(data, new FormsetDataFactory(), FormsetDataDuplicaterOptions.SkipForms);

            // The copy's Id parses as a Guid different from the source's, so the duplicate is a
            // new return.
            Assert.NotEqual(id, new FormsetId(new Guid(((IIdentifiable<string>)copy).Id)));
            Assert.Equal("returns/doe.tax", copy.MetadataValues.GetItem(FormsetMetadata.FormsetLocation).Value.AsString);
            Assert.Null(copy.Forms.GetItem(new FormKey("F1040", 1)));
            // Without SkipForms, the same source duplicates with its F1040 form.
            Assert.NotNull(new FormsetDataDuplicator().DuplicateFormset(data, new FormsetDataFactory()).Forms.GetItem(new FormKey("F1040", 1)));
        }
    }
}
