using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Update;
using Sollavo.Runtime.Structure.Forms.Masters;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// Blank Forms' Instructions (SelectFormsViewModel, which cannot be built
    /// here) hands the selected forms' InstructionOpenInfo[] to the start's IItemHandler as it
    /// calls it, and 024's FormInstructionsOpener takes them.
    /// </summary>
    public class BlankFormsInstructionsTests
    {
        [Fact]
        public async Task TheSelectedFormsInstructionsGoToTheInstructionsOpener()
        {
            var opener = typeof(Updater).Assembly.GetType("Sollavo.IntelliForms.Update.FormInstructionsOpener");
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(ItemHandler), opener));
            var handler = composition.Mef.GetExportedValue<IItemHandler>();
            var infos = new[]
            {
                new InstructionOpenInfo { FormName = "1040", MasterId = FormMasterId.Create(2024, "1040"), PromptOnDownload = true },
                new InstructionOpenInfo { FormName = "W2", MasterId = FormMasterId.Create(2024, "W2"), PromptOnDownload = true },
            };

            // The opener takes them and goes to show each instruction, in a browser or a message
            // box: WPF, which this host lacks.
            var shown = await Record.ExceptionAsync(() => handler.OpenAsync<InstructionOpenInfo>(infos));
            Assert.Equal("OpenFormInstruction", Assert.IsType<FileNotFoundException>(shown).TargetSite.Name);

            // Bound as the call read before, the array itself is the one item, which no opener takes.
            await Assert.ThrowsAsync<OpenException>(() => handler.OpenAsync(infos));
        }
    }
}
