using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.Core;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Intelliforms.ClientForms.UI;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// Runs the action on the data path straight away (015's SafePathExecuter asks the user through
    /// WPF when the path is gone, which cannot load here).
    /// </summary>
    internal sealed class DirectExecuter : ISafePathExecuter, ISafeExecuterContext
    {
        public async Task<Result<T>> DoAsync<T>(Func<ISafeExecuterContext, Task<T>> action, bool retryAfterLocationChange = false)
        {
            try { return Result.Success(await action(this)); }
            catch (Exception e) { return Result.Failure<T>(e); }
        }

        public async Task<Result<Unit>> DoAsync(Func<ISafeExecuterContext, Task> action, bool retryAfterLocationChange = false, bool throwExceptionOnError = false)
        {
            var result = await DoAsync(async c => { await action(c); return Unit.Default; }, retryAfterLocationChange);
            if (throwExceptionOnError && result.IsFailure) throw result.Exception;
            return result;
        }

        public void JumpToError()
        {
            throw new InvalidOperationException("The data path is not available.");
        }
    }

    /// <summary>
    /// Job 2 of issue 17: a client listed in the Client Forms manager is renamed in place
    /// (EditableClient over 014's folder-based client repository, through the safe-path executer).
    /// </summary>
    public class ClientFormsTests : IDisposable
    {
        private readonly string _clients = Directory.CreateTempSubdirectory("clientforms").FullName;

        public void Dispose()
        {
            Directory.Delete(_clients, true);
        }

        [Fact]
        public void ClientIsRenamedAndAnUnchangedNameLeavesIt()
        {
            Directory.CreateDirectory(Path.Combine(_clients, "Smith"));
            File.WriteAllText(Path.Combine(_clients, "Smith", "2024.ifform"), "{}");
            using (var clients = new FolderBasedClientRepository(_clients,
                new FileSystemObservableWatcher(_clients, "*", NotifyFilters.DirectoryName, null),
                new FileSystemObservableWatcher(_clients, "*.ifform", NotifyFilters.FileName | NotifyFilters.LastWrite, "ifform"),
                new FileSystemObservableWatcher(_clients, "*.iflock", NotifyFilters.FileName | NotifyFilters.LastWrite, null),
                "ifform", new JsonMetadataSerializer(), formId => new FormDescriptor(formId)))
            {
                var client = new EditableClient(clients.Descriptors.Single().Id, clients, null, new DirectExecuter());

                Assert.True(client.BeginEdit().Result);
                client.EditHeader = " Smith ";
                Assert.False(client.EndEdit().Result);

                Assert.True(client.BeginEdit().Result);
                client.EditHeader = "Smith-Jones";
                Assert.True(client.EndEdit().Result);

                Assert.Equal("Smith-Jones", client.Id);
                Assert.Equal(new[] { "Smith-Jones" }, clients.Descriptors.Select(c => c.Id));
                Assert.True(File.Exists(Path.Combine(_clients, "Smith-Jones", "2024.ifform")));
            }
        }
    }
}
