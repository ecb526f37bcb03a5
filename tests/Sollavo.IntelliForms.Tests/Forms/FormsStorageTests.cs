using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Xunit;

// 025's key registry reads the loaded assemblies once and then hears each new load; a part
// loaded by one test while another first touches the registry can fall between the two, and its
// keys never register. The program loads its parts before it reads any metadata; the tests run
// one at a time to keep that order.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sollavo.IntelliForms.Tests.Forms
{
    /// <summary>
    /// A client's forms saved, listed, opened and deleted through 014's
    /// repositories, built as RepositoryResolver.GetClientRepository builds them.
    /// </summary>
    public class FormsStorageTests : IDisposable
    {
        private readonly string _clients = Path.Combine(Directory.CreateTempSubdirectory("forms").FullName, RepositoryResolver.ClientsDirectory);

        public FormsStorageTests()
        {
            Directory.CreateDirectory(_clients);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_clients), true);
        }

        /// <summary>
        /// The client repository over the given Clients folder, as RepositoryResolver.GetClientRepository builds it.
        /// </summary>
        internal static IClientRepository ClientRepository(string clients)
        {
            return new FolderBasedClientRepository(clients,
                new FileSystemObservableWatcher(clients, "*", NotifyFilters.DirectoryName, null),
                new FileSystemObservableWatcher(clients, "*.ifform", NotifyFilters.FileName | NotifyFilters.LastWrite, "ifform"),
                new FileSystemObservableWatcher(clients, "*.iflock", NotifyFilters.FileName | NotifyFilters.LastWrite, null),
                "ifform", new JsonMetadataSerializer(), formId => new FormDescriptor(formId));
        }

        [Fact]
        public void ClientsYearIsSavedListedOpenedAndDeleted()
        {
            using (var clients = ClientRepository(_clients))
            {
                var forms = clients.Items.GetOrCreateItemAsync("Smith").Result.Item2;
                var descriptor = new FormDescriptor("2024");
                descriptor.SetValue(FormDescriptor.FormNameKey, "1040");
                descriptor.SetValue(FormDescriptor.IsCompleteKey, true);
                forms.Items.GetOrCreateItemAsync("2024").Result.Item2.UpdateAsync(descriptor).Wait();
            }

            using (var clients = ClientRepository(_clients))
            {
                Assert.Equal(new[] { "Smith" }, clients.Descriptors.Select(c => c.Id));
                var forms = clients.Items.GetItemAsync("Smith").Result;
                var listed = Assert.Single(forms.Descriptors);
                Assert.Equal("2024", listed.Id);
                Assert.Equal("1040", listed.GetValue(FormDescriptor.FormNameKey));
                Assert.True(forms.GetDescriptorByIdAsync("2024").Result.GetValue(FormDescriptor.IsCompleteKey));

                forms.Items.DeleteAsync("2024").Wait();
                Assert.Empty(forms.Descriptors);
                clients.Items.DeleteAsync("Smith").Wait();
                Assert.Empty(clients.Descriptors);
            }
        }

        [Fact]
        public void YearLockIsListedWhileHeldAndFreedWhenReleased()
        {
            using (var clients = ClientRepository(_clients))
            {
                var forms = clients.Items.GetOrCreateItemAsync("Smith").Result.Item2;

                // Another user's lock refuses the year (ClientLockTests); this user's own is let through.
                var held = forms.TryAcquireLock("2024", "Open");
                Assert.True(held.IsSuccess);
                Assert.Equal("2024", Assert.Single(forms.Locks.ToEnumerable()).LockName);

                held.Value.Dispose();
                Assert.Empty(forms.Locks.ToEnumerable());
                Assert.True(forms.TryAcquireLock("2024", "Open").IsSuccess);
            }
        }
    }
}
