using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sollavo.Core.Document;
using Sollavo.Core.IO.Records;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.TaxManager;
using Sollavo.IntelliForms.Tests.Research;
using Sollavo.IntelliForms.Tests.Forms;
using Xunit;

namespace Sollavo.IntelliForms.Tests.TaxManager
{
    /// <summary>
    /// A client opens through 023's opening processor, which takes the lock file
    /// of the client's year in its folder; it is released when the client closes (TaxManagerViewModel
    /// disposes what SetLock was given). Another user's lock of the year refuses the open.
    /// </summary>
    public class ClientLockTests : IDisposable
    {
        private readonly string _clients = Path.Combine(Directory.CreateTempSubdirectory("tm-lock").FullName, RepositoryResolver.ClientsDirectory);

        public ClientLockTests()
        {
            Directory.CreateDirectory(_clients);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_clients), true);
        }

        [Fact]
        public async Task OpeningTakesTheYearLockWhichAnotherUsersLockRefuses()
        {
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                var forms = clients.Items.GetOrCreateItemAsync("Smith").Result.Item2;
                IClientOpeningProcessor processor = new LockClientYearWhenOpening(
                    Fake<IRepositoryResolver>.With(("get_ClientRepository", a => Observable.Return(clients))));

                var held = await processor.ProcessAsync("Smith", 2024);
                Assert.Equal("2024", Assert.Single(forms.Locks.ToEnumerable()).LockName);

                // Another year of the same client is a lock of its own.
                using (await processor.ProcessAsync("Smith", 2023))
                {
                    Assert.Equal(2, forms.Locks.ToEnumerable().Count());
                }

                held.Dispose();
                Assert.Empty(forms.Locks.ToEnumerable());
                using (await processor.ProcessAsync("Smith", 2024)) { }

                File.WriteAllText(Path.Combine(_clients, "Smith", "2024." + RepositoryResolver.LockExtension),
                    JsonConvert.SerializeObject(new Lock("2024", "ann", "FRONT-DESK", DocumentType.Unknown, "IntelliForms", "Open")));
                var refused = await Assert.ThrowsAsync<OpenException>(() => processor.ProcessAsync("Smith", 2024));
                Assert.Contains("ann is currently working in Smith's 2024 forms", refused.Message);

                // A client not saved yet has no folder to lock.
                Assert.Same(Disposable.Empty, await processor.ProcessAsync(null, 2024));
            }
        }

        [Fact]
        public async Task AYearLockThatCannotBeTakenNorReadRefusesTheOpen()
        {
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                clients.Items.GetOrCreateItemAsync("Smith").Wait();
                IClientOpeningProcessor processor = new LockClientYearWhenOpening(
                    Fake<IRepositoryResolver>.With(("get_ClientRepository", a => Observable.Return(clients))));

                // A lock file left empty (its writer stopped before writing it) blocks the lock but
                // lists no holder.
                File.WriteAllText(Path.Combine(_clients, "Smith", "2024." + RepositoryResolver.LockExtension), "");
                var opening = Task.Run(() => processor.ProcessAsync("Smith", 2024));
                await Assert.ThrowsAsync<OpenException>(() => opening.WaitAsync(TimeSpan.FromSeconds(30)));
            }
        }
    }
}
