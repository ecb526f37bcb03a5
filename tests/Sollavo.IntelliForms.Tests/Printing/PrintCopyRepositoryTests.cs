/*
 * Exercises PrintCopyRepository as a list of print copies keyed by name: saving, updating and
 * deleting items, and a round trip through PrintCopyRepositoryResolver from repository to byte
 * array and back. The tests pin down ordering rules. A save under a stored name and an update of a
 * stored item both keep that entry's position, while an update whose original is not stored
 * appends the new item. The round trip is expected to keep copy settings, the watermark text and
 * nested PrintableItemModel trees.
 */
using System.Linq;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Storage;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Printing
{
    /// <summary>
    /// Print copies are kept in a PrintCopyRepository, stored as XML bytes through
    /// PrintCopyRepositoryResolver and read back from them.
    /// </summary>
    public class PrintCopyRepositoryTests
    {
        [Fact]
        public void CopiesAreSavedByNameStoredAndReadBack()
        {
            var repository = new PrintCopyRepository();
            repository.Save(new PrintCopyItem("Filing Copy") { Copies = 1 });
            repository.Save(new PrintCopyItem("Client Copy") { Copies = 1, IsWatermark = true, TextWatermark = "COPY" });

            // A copy saved under a name already stored replaces it in its place.
            var filing = new PrintCopyItem("Filing Copy") { Copies = 3, IsDuplex = true, QueueName = "Office" };
            // The parent is unchecked while its child is checked, so the round trip has to keep
            // per-node check states in a nested tree.
            var unchecked1040 = new PrintableItemModel("Form 1040", true) { IsChecked = false };
            unchecked1040.AddChild(new PrintableItemModel("Page 1") { IsChecked = true, Order = 1 });
            filing.AddPrintableItems(new[] { unchecked1040, new PrintableItemModel("Schedule A", true) { IsChecked = true } });
            repository.Save(filing);

            byte[] data = PrintCopyRepositoryResolver.GetPrintCopyRepositoryData(repository);
            var readBack = PrintCopyRepositoryResolver.GetPrintCopyRepository(data);

            Assert.Equal(new[] { "Filing Copy", "Client Copy" }, readBack.PrintCopyItems.Select(c => c.Name));
            var storedFiling = (PrintCopyItem)readBack.GetPrintCopy("Filing Copy");
            Assert.Equal(3, storedFiling.Copies);
            Assert.True(storedFiling.IsDuplex);
            Assert.Equal("Office", storedFiling.QueueName);
            Assert.Equal(new[] { "Form 1040", "Schedule A" }, storedFiling.PrintableTreeItems.Select(i => i.Name));
            // The child is looked up in lower case, so GetChild is expected to match names without
            // regard to case.
            Assert.Equal("Page 1", storedFiling.PrintableTreeItems[0].GetChild("page 1").Name);
            Assert.True(storedFiling.HasItemsToPrint());
            Assert.Equal("COPY", readBack.GetPrintCopy("Client Copy").TextWatermark);
            // A null byte array reads back as a null repository rather than an empty one.
            Assert.Null(PrintCopyRepositoryResolver.GetPrintCopyRepository(null));
        }

        [Fact]
        public void UpdateReplacesTheSameItemInPlaceAndDeleteGoesByName()
        {
            IPrintCopyRepository repository = new PrintCopyRepository();
            var first = repository.Save(new PrintCopyItem("Preparer Copy"));
            repository.Save(new PrintCopyItem("Custom Copy"));

            // Update puts the new item in the slot of first even though its name differs, so the
            // old name no longer resolves.
            var updated = repository.Update(first, new PrintCopyItem("Office Copy") { Copies = 2 });

            Assert.Equal(new[] { "Office Copy", "Custom Copy" }, repository.PrintCopyItems.Select(c => c.Name));
            Assert.Equal(2, updated.Copies);
            Assert.Null(repository.GetPrintCopy("Preparer Copy"));

            // Delete matches by name, so a fresh item with the stored name removes the entry; the
            // second call finds nothing and returns false.
            Assert.True(repository.Delete(new PrintCopyItem("Custom Copy")));
            Assert.False(repository.Delete(new PrintCopyItem("Custom Copy")));
            // A copy with no printable items has nothing to print.
            Assert.False(new PrintCopyItem("Empty").HasItemsToPrint());
        }

        [Fact]
        public void UpdateOfAnItemNotStoredAddsItAtTheEnd()
        {
            IPrintCopyRepository repository = new PrintCopyRepository();
            repository.Save(new PrintCopyItem("Preparer Copy"));

            // The original was never saved, so the update appends the new item after the existing
            // entries.
            var updated = repository.Update(new PrintCopyItem("Never Saved"), new PrintCopyItem("Office Copy") { Copies = 2 });

            Assert.Equal(new[] { "Preparer Copy", "Office Copy" }, repository.PrintCopyItems.Select(c => c.Name));
            Assert.Equal(2, updated.Copies);
        }
    }
}
