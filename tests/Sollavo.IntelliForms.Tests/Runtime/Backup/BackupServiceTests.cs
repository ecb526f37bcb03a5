extern alias Runtime;
using System;
using System.Linq;
using System.Threading;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.Memory;
using Sollavo.Core.Values;
using Sollavo.Runtime.Backup;
using Sollavo.Runtime.Backup.Generic.StoredItem.Storage;
using Sollavo.Runtime.Structure.Generic.StoredItem.Storage;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Backup
{
    /// <summary>
    /// The backup service for stored items, over item and backup repositories kept in memory.
    /// A live item carries its own id as BackupId, which is how the service pairs it with its
    /// backups.
    /// </summary>
    public class BackupServiceTests
    {
        public BackupServiceTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        private static IStoredItemRepository<BasicStoredItem> NewRepository(string name)
        {
            return StoredItemRepositoryFactory<BasicStoredItem>.Create("Item", new ContainerContext(name + Guid.NewGuid().ToString("N")),
                new MemoryBasedContainerBuilder(), new MemoryBasedContainerBuilder());
        }

        private static void SaveItem(IStoredItemRepository<BasicStoredItem> items, Guid id, string name)
        {
            var item = new BasicStoredItem(id);
            item.MetadataValues.GetOrCreateItem(StandardMetadataTypes.Name, out _).Value = name;
            item.MetadataValues.GetOrCreateItem(StorageMetadata.BackupId, out _).Value = (Variant)id;
            items.Items.GetOrCreateItem((Variant)id, out _).Save(item);
        }

        [Fact]
        public void RestoringTheBackupOfAnItemThatStillExistsTakesTheDefaultActionInsteadOfOverwritingIt()
        {
            var items = NewRepository("items");
            var backups = NewRepository("backups");
            var id = Guid.NewGuid();
            SaveItem(items, id, "First");
            var service = new ClientStoredItemBackupService<BasicStoredItem>("items", new BackupServiceConfiguration(2), items, backups);
            service.Backup(new[] { (Variant)id }, CancellationToken.None);
            SaveItem(items, id, "Second");

            service.Restore(new[] { backups.Descriptors.ToList().Single().Id });

            // The default restore action is RestoreCancel, so the item keeps its later save.
            Assert.Equal(ServiceAction.RestoreCancel, service.Results.Single().Action);
            Assert.Equal("Second", items.GetDescriptorById((Variant)id).Metadata.GetValue(StandardMetadataTypes.Name).AsString);
        }
    }
}
