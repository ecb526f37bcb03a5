using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.Document;
using Sollavo.Core.IO.Records;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Tests.Forms;
using Sollavo.Intelliforms.ClientForms.UI;
using Sollavo.Runtime.Structure.Forms.Masters;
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
    /// Over 014's folder-based client repository: a client listed in the Client
    /// Forms manager is renamed in place (EditableClient, through the safe-path executer); the
    /// marked forms are deleted as DeletePlugin deletes them; another user's lock file is removed
    /// as BaseRemoveSelectedLock removes it. The listing and search (RepositoryLoader's dispatcher,
    /// ClientsView's filter), DeleteMarkedFilesViewModel (a FrameworkElement) and the presenter
    /// that confirms a lock removal (SimpleMessageBox's result) need WPF, so those steps are not run.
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
            using (var clients = FormsStorageTests.ClientRepository(_clients))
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

        [Fact]
        public async Task MarkedFormsAreDeletedButAFormOfAnOpenYearCannotBeSelected()
        {
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                var forms = clients.Items.GetOrCreateItemAsync("Smith").Result.Item2;
                foreach (var year in new[] { 2023, 2024 })
                {
                    var descriptor = new FormDescriptor("1040-" + year);
                    descriptor.SetValue(FormDescriptor.FormMasterKey, FormMasterId.Create(year, "F1040"));
                    await forms.Items.GetOrCreateItemAsync(descriptor.Id).Result.Item2.UpdateAsync(descriptor);
                }
                Assert.True(forms.TryAcquireLock("2024", "Open").IsSuccess);

                // Mark All, then DeletePlugin's candidates: a form whose master year is locked is
                // shown unselected and cannot be ticked; the ticked ones are deleted.
                var listed = forms.Descriptors.ToList();
                listed.ForEach(f => f[ClientFormsManagerViewModel.IsMarkedKey] = true);
                var candidates = new List<FormToDelete>();
                foreach (var form in listed.Where(f => f.GetValue(ClientFormsManagerViewModel.IsMarkedKey)))
                {
                    var locked = await forms.Locks.Any(l => l.LockName == form.GetValue(FormDescriptor.FormMasterKey).Year.ToString());
                    candidates.Add(new FormToDelete(form) { CanSelect = !locked, IsSelected = !locked });
                }
                candidates.ForEach(c => c.IsSelected = true);
                foreach (var form in candidates.Where(c => c.IsSelected).Select(c => c.Item))
                    await forms.Items.DeleteAsync(form.Id);

                Assert.Equal(new[] { "1040-2024" }, forms.Descriptors.Select(f => f.Id));
            }
        }

        [Fact]
        public async Task AnotherUsersLockFileIsRemovedAndOwnLockIsKnownAsMine()
        {
            using (var clients = FormsStorageTests.ClientRepository(_clients))
            {
                var forms = clients.Items.GetOrCreateItemAsync("Smith").Result.Item2;
                File.WriteAllText(Path.Combine(_clients, "Smith", "2024." + RepositoryResolver.LockExtension),
                    JsonConvert.SerializeObject(new Lock("2024", "ann", "FRONT-DESK", DocumentType.Unknown, "IntelliForms", "Open")));
                Assert.True(forms.TryAcquireLock("2023", "Open").IsSuccess);

                // BaseRemoveSelectedLock: the lock is found by its year, refused when it is this
                // user's own, else removed by name.
                var other = await forms.Locks.FirstOrDefaultAsync(l => l.LockName == "2024");
                Assert.Equal("ann", other.LockedBy);
                Assert.False(other.IsMyLock());
                Assert.True((await forms.Locks.FirstOrDefaultAsync(l => l.LockName == "2023")).IsMyLock());
                Assert.True(forms.TryRemoveLock("2024"));

                Assert.False(File.Exists(Path.Combine(_clients, "Smith", "2024." + RepositoryResolver.LockExtension)));
                Assert.Equal(new[] { "2023" }, forms.Locks.ToEnumerable().Select(l => l.LockName));
            }
        }
    }
}
