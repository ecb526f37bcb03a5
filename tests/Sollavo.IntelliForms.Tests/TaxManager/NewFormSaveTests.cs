extern alias Runtime;

using System;
using System.IO;
using System.Threading.Tasks;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.TaxManager.Processors;
using Sollavo.IntelliForms.Tests.Forms;
using Runtime::Sollavo.Runtime.Structure.Forms.Common;
using Runtime::Sollavo.Runtime.Structure.Forms.Data.Standard;
using Runtime::Sollavo.Runtime.Structure.Forms.Masters;
using Xunit;

namespace Sollavo.IntelliForms.Tests.TaxManager
{
    /// <summary>
    /// Saving a new client's form, as far as it runs without WPF: TaxManagerViewModel.SaveClientAsync gives
    /// a new client's form a stored form in the client's folder and writes it first through
    /// FormsSavingProcessor.WriteNewFormAsync, before FormsSavingProcessor.SaveFormDataAsync loads
    /// its descriptor. The view model and the processor's save take an IFormset, which loads WPF
    /// (see FormulaInterceptorTests), so those steps are followed through the code only.
    /// </summary>
    public class NewFormSaveTests : IDisposable
    {
        private readonly string _clients = Path.Combine(Directory.CreateTempSubdirectory("tm-save").FullName, RepositoryResolver.ClientsDirectory);

        public NewFormSaveTests()
        {
            Runtime::ModuleInitializer.Initialize();
            Directory.CreateDirectory(_clients);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_clients), true);
        }

        [Fact]
        public async Task NewClientsFormIsWrittenFirstAndReadsBackAsOpeningReadsIt()
        {
            var master = FormMasterId.Create(2024, "F1040");
            var form = new FormsetDataFactory().Create("new").Forms.GetOrCreateItem(FormKey.Create("F1040", 1), out _);
            form.Cells.GetOrCreateItem("FName", out _).Value = Variant.Create("John");
            string id;
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                var forms = (await clients.Items.GetOrCreateItemAsync("Smith")).Item2;
                var storedForm = (await forms.Items.GetOrCreateItemAsync(Guid.NewGuid().ToString("N"))).Item2;
                id = storedForm.Id;
                // What the processor's save did with a new form before: it has no file yet.
                await Assert.ThrowsAsync<FileNotFoundException>(() => storedForm.LoadDescriptorAsync());

                await FormsSavingProcessor.WriteNewFormAsync(storedForm, master, form);
                Assert.Equal(master, (await storedForm.LoadDescriptorAsync()).GetValue(FormDescriptor.FormMasterKey));
            }

            // Reopened as TaxManagerViewModel.OpenFormsAsync reads a stored form.
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                var storedForm = await (await clients.Items.GetItemAsync("Smith")).Items.GetItemAsync(id);
                Assert.Equal(master, (await storedForm.LoadDescriptorAsync()).GetValue(FormDescriptor.FormMasterKey));
                var data = await storedForm.LoadDataAsync(new FormsetDataFactory().Create("open"));
                Assert.Equal("John", data.Cells.GetItem("FName").Value.AsString);
            }
        }
    }
}
