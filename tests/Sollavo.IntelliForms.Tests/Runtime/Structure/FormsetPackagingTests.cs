/*
 * Tests formset data and how it is stored. A formset with metadata, a formset cell, a form cell
 * and a sheet cell round-trips through the zip packager, and deleting a cell marks the formset
 * modified. Attachments are written and read in an encrypted zip, and through a pending-changes
 * decorator over a file store. The comparer must tell apart formsets whose equal values sit under
 * different persisted keys, and a formset saved through the repository must come back from the
 * file accessor with its save count. Tests that need a folder create a temp subdirectory and
 * delete it in a finally block.
 */
extern alias Runtime;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Data;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Taxes.Structure.Forms.Returns;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Structure
{
    /// <summary>
    /// A formset goes into its zip package (metadata, data and attachments, encrypted with the
    /// application key) and comes back with its forms, sheets and cell values.
    /// </summary>
    public class FormsetPackagingTests
    {
        public FormsetPackagingTests()
        {
            // Runs the initializer of the Runtime alias assembly before each test.
            Runtime::ModuleInitializer.Initialize();
        }

        [Fact]
        public void FormsetRoundTripsThroughItsZipPackage()
        {
            var id = Guid.NewGuid();
            IFormsetData formset = new FormsetDataFactory().Create(id.ToString());
            bool created;
            // A return's formset carries its header id, which names the package when it is read.
            formset.MetadataValues.GetOrCreateItem(ReturnHeaderMetadata.Id, out created).Value = Variant.Create(id);
            formset.Cells.GetOrCreateItem("TaxYear", out created).Value = Variant.Create(2023);
            // The form is keyed by name and number, and the same FormKey finds it again after
            // reading.
            IFormData form = formset.Forms.GetOrCreateItem(new FormKey("F1040", 1), out created);
            form.Cells.GetOrCreateItem("FilerName", out created).Value = Variant.Create("Ada Lovelace");
            form.Sheets.GetOrCreateItem("Page1", out created).Cells.GetOrCreateItem("Wages", out created).Value = Variant.Create(51234.5);

            var packager = new FormsetZipPackager();
            var package = new MemoryStream();
            // After writing, the stream is rewound to 0 so that FromStream reads the package from
            // its start.
            packager.ToStream(formset, package);
            package.Position = 0;
            IFormsetData read = packager.FromStream(package);

            Assert.Equal(2023, read.Cells.GetItem("TaxYear").Value.AsInt32);
            IFormData readForm = read.Forms.GetItem(new FormKey("F1040", 1));
            Assert.NotNull(readForm);
            Assert.Equal("Ada Lovelace", readForm.Cells.GetItem("FilerName").Value.AsString);
            // 51234.5 is exactly representable as a double, so an exact equality check is sound
            // here.
            Assert.Equal(51234.5, readForm.Sheets.GetItem("Page1").Cells.GetItem("Wages").Value.AsDouble);
            // A formset that has just been read must not start out marked as modified.
            Assert.False(read.Modified);
        }

        [Fact]
        public void RemovingAFormsetVariableMarksTheFormsetModified()
        {
            IFormsetData formset = new FormsetDataFactory().Create(Guid.NewGuid().ToString());
            bool created;
            formset.Cells.GetOrCreateItem("TaxYear", out created).Value = Variant.Create(2023);
            // Resets the flag after setup, so that only the Delete below can set it again.
            formset.ClearModified();

            // Delete returns true here because the key exists.
            Assert.True(formset.Cells.Delete("TaxYear"));

            Assert.True(formset.Modified);
        }

        [Fact]
        public void EncryptedAttachmentInThePackageReadsBackItsDataAndMetadata()
        {
            // The zip is built over an empty MemoryStream, and IsEncrypted makes the provider
            // encrypt with the application key.
            var attachments = new ZipBasedAttachmentProvider(ZipFile.Create(new MemoryStream()), new ApplicationKeyProvider()) { IsEncrypted = true };
            bool created;
            IAttachment written = attachments.GetOrCreateItem("Receipt", out created);
            written.WriteData(new byte[] { 1, 2, 3, 4 });
            written.Metadata[AttachmentMetadata.AttachmentDocumentId] = Variant.Create("Doc-7");
            // Metadata is saved apart from the data, and GetItem below reads both back through the
            // same provider.
            written.SaveMetadata();

            IAttachment read = attachments.GetItem("Receipt");
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, read.ReadData());
            Assert.Equal("Doc-7", read.Metadata[AttachmentMetadata.AttachmentDocumentId].AsString);
        }

        [Fact]
        public void AttachmentRenamedThenDeletedIsGoneFromTheStoreAfterCommit()
        {
            string root = Directory.CreateTempSubdirectory("attachments").FullName;
            try
            {
                var store = new FileBasedAttachmentProvider(root);
                bool created;
                store.GetOrCreateItem("Receipt", out created).WriteData(new byte[] { 1, 2, 3 });
                // The decorator keeps the rename and the delete in memory until
                // CommitToInnerProvider, after which the store must hold neither the old name nor
                // the new one.
                var pending = new MemoryAttachmentProviderDecorator(store);

                Assert.True(pending.ChangeKey("Receipt", "Invoice"));
                Assert.True(pending.Delete("Invoice"));
                pending.CommitToInnerProvider();

                Assert.Null(store.GetItem("Receipt"));
                Assert.Null(store.GetItem("Invoice"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void DataSetsWithTheSameValueUnderOtherPersistedKeysAreNotEqual()
        {
            // Both keys are persisted and string-valued; they differ only by name.
            var preparedBy = new MetadataKey { Name = "PreparedBy", IntrinsicType = typeof(string), PersistValue = true };
            var reviewedBy = new MetadataKey { Name = "ReviewedBy", IntrinsicType = typeof(string), PersistValue = true };
            IFormsetData left = new FormsetDataFactory().Create(Guid.NewGuid().ToString());
            IFormsetData right = new FormsetDataFactory().Create(Guid.NewGuid().ToString());
            bool created;
            left.MetadataValues.GetOrCreateItem(preparedBy, out created).Value = Variant.Create("Ada");
            right.MetadataValues.GetOrCreateItem(reviewedBy, out created).Value = Variant.Create("Ada");

            // A nonzero result means unequal: both sides hold "Ada", but under different keys.
            Assert.NotEqual(0, new FormsetDataComparer().Compare(left, right, true));
        }

        [Fact]
        public void AFormsetSavedThroughTheWebRepositoryIsStoredWithItsSaveCount()
        {
            string root = Directory.CreateTempSubdirectory("web-formsets").FullName;
            try
            {
                var factory = new FormsetDataFactory();
                // The accessor stores files under root, and the registered serializer lets it save
                // and load FormsetData.
                var accessor = new FileDataAccessor(root);
                accessor.RegisterSerializer(new FormsetDataSerializer(new ApplicationKeyProvider(), factory));
                // The repository works over an in-memory database and the file accessor.
                IStoredFormsetRepository repository = FormsetRepositoryFactory.Create(new MemoryDatabase(), accessor);
                var id = new FormsetId(Guid.NewGuid());
                IFormsetData formset = factory.Create(id.ToString());
                bool created;
                formset.Cells.GetOrCreateItem("TaxYear", out created).Value = Variant.Create(2023);

                // A single save, so the stored SavedCount must be 1.
                repository.Save(new PersistableFormsetData(id, formset));

                // The formset's record as the store keeps it.
                IFormsetData stored = accessor.Load<FormsetData>(id.ToString());
                Assert.Equal(2023, stored.Cells.GetItem("TaxYear").Value.AsInt32);
                IMetadataValue savedCount = stored.MetadataValues.GetItem(StorageMetadata.SavedCount);
                Assert.NotNull(savedCount);
                Assert.Equal(1, savedCount.Value.AsInt32);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
