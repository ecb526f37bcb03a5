/*
 * Tests the storage of form masters. A static calc form with a formula, static values, a data
 * binding and a named reference is saved through a file-based master together with formula
 * content, then hashed and read back through a separate stored reader. A sheet presentation record
 * round-trips through the record writer. Three more tests run a web-list repository's patch
 * applicator over an in-memory accessor and check which original or latest master, and which
 * patch, it picks by year and by period. Zip and Unzip build and read the one-entry archives those
 * tests store, and Dispose deletes each test's temp file.
 */
extern alias Runtime;
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Presentation.Records;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.Patch;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Static.Standard;
using Sollavo.Runtime.UniformIds;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Structure
{
    /// <summary>
    /// A form master's calcs and formula content saved through FileBasedFormMaster come back through
    /// StoredFormMasterReader, and the hashes it stores validate. (The presentation half is not
    /// tested here: FormPresentation needs WPF's PresentationFramework, which this host lacks.)
    /// </summary>
    public class FormMasterStorageTests : IDisposable
    {
        /// <summary>
        /// A GUID-named path for each test instance; File.Delete in Dispose does not throw when the
        /// file was never written.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "fm-" + Guid.NewGuid().ToString("N") + ".fmz");

        public FormMasterStorageTests()
        {
            // Runs the initializer of the assembly aliased as Runtime before each test builds any
            // forms.
            Runtime::ModuleInitializer.Initialize();
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void CalcsAndFormulaContentRoundTripThroughTheMasterFile()
        {
            // The id is year 2023 and form F1040, with 0 and 3 as its last two parts; the web
            // tests below vary the third part by period and the fourth by version.
            FormMasterId id = FormMasterId.Create(2023, "F1040", 0, 3);
            var calcs = new StaticCalcForm(id);
            bool created;
            // GetOrCreateItem returns the existing item or a new one; created reports which, and
            // it is ignored throughout.
            IStaticCalcSheet sheet = calcs.Sheets.GetOrCreateItem("Page1", out created);
            // Page1 is added to PresentationNames so that it can be checked again in the Names
            // read back.
            calcs.PresentationNames.Add("Page1");
            sheet.SpreadsheetCells.GetOrCreateItem(MatrixPos.Parse("A1"), out created).UnparsedFormula = "B1*2";
            IStaticCalcCell b1 = sheet.SpreadsheetCells.GetOrCreateItem(MatrixPos.Parse("B1"), out created);
            b1.StaticValue = Variant.Create(21);
            // B1 carries both a static value and a binding to the global name "Wages" under the
            // current form; after reading, only the last segment of that id is checked.
            b1.DataBindingName = FormsetUniformId.CurrentForm.CreateChildId(FormsetUniformIdAxis.GlobalName, "Wages");
            sheet.SpreadsheetCells.GetOrCreateItem(MatrixPos.Parse("C1"), out created).StaticValue = Variant.Create("Ada");
            // Builds B1's id from the current form down through sheet Page1 to the cell; the named
            // reference "Wages" points at that id, and after reading its position must be B1.
            var b1Id = FormsetUniformId.CurrentForm.CreateChildId(FormsetUniformIdAxis.Sheet, "Page1").CreateChildId(FormsetUniformIdAxis.MatrixCell, MatrixPos.Parse("B1"));
            calcs.NamedReferences.GetOrCreateItem("Wages", out created).Reference =
                StaticModelReferenceCreator.Creator.CreateMatrixCellReference(calcs.UniformId, b1Id, false, false);

            // The master writes to _file, which Dispose deletes.
            var master = new FileBasedFormMaster(_file, new FormMasterDescriptorAdaptor(id, null), null);
            master.SaveStaticCalcs(calcs);
            // The content stream and the support stream come back in the same order from
            // ReadFormulaContent.
            master.SaveFormulaContent(new MemoryStream(new byte[] { 1, 2, 3 }), new MemoryStream(new byte[] { 4 }));
            // Hashes are generated after all saves; an empty result from ValidateHashes means no
            // stored part failed its check.
            master.GenerateHashes();

            Assert.Empty(master.ValidateHashes());
            // A new reader for the same id reads the calcs from the file path, apart from the
            // master object that wrote them.
            var reader = new StoredFormMasterReader(id);
            IStaticCalcForm read = reader.ReadCalcs(_file);
            Assert.False(reader.IsCorrupt);
            Assert.Equal("F1040", read.Id.Name);
            Assert.Equal(new[] { "Page1" }, read.PresentationNames.Names);
            IStaticCalcSheet readSheet = read.Sheets.GetItem("Page1");
            Assert.Equal("B1*2", readSheet.SpreadsheetCells.GetItem(MatrixPos.Parse("A1")).UnparsedFormula);
            IStaticCalcCell readB1 = readSheet.SpreadsheetCells.GetItem(MatrixPos.Parse("B1"));
            Assert.Equal(21, readB1.StaticValue.AsInt32);
            Assert.Equal("Wages", readB1.DataBindingName.Segment.GetValue<string>());
            Assert.Equal("Ada", readSheet.SpreadsheetCells.GetItem(MatrixPos.Parse("C1")).StaticValue.AsString);
            // Single throws if "Wages" is missing or appears more than once among the named
            // references.
            var wages = (IMatrixCellReference)read.NamedReferences.Items.Single(r => r.Id == "Wages").Reference;
            Assert.Equal(MatrixPos.Parse("B1"), wages.Position);

            MemoryStream content, support;
            master.ReadFormulaContent(out content, out support);
            Assert.Equal(new byte[] { 1, 2, 3 }, content.ToArray());
            Assert.Equal(new byte[] { 4 }, support.ToArray());
        }

        [Fact]
        public void HiddenCellPositionsOfASheetLayoutComeBackAfterSaveAndLoad()
        {
            // Only the presentation record itself is written and read here, with one hidden cell
            // at B2 bound to id 3.
            var sheet = new SheetPresentationRecord
            {
                Name = "Page1",
                HiddenCellPositions = new[] { new HiddenCellPositionsRecord { Position = MatrixPos.Parse("B2"), BindingId = 3 } }
            };

            var stream = new MemoryStream();
            Sollavo.Core.IO.Records.Record.Write(new BinaryWriter(stream), sheet);
            // Rewinds the stream so that reading starts at the record that was just written.
            stream.Position = 0;
            var read = Sollavo.Core.IO.Records.Record.Read<SheetPresentationRecord>(new BinaryReader(stream));

            HiddenCellPositionsRecord hidden = Assert.Single(read.HiddenCellPositions);
            Assert.Equal(MatrixPos.Parse("B2"), hidden.Position);
            Assert.Equal(3, hidden.BindingId);
        }

        [Fact]
        public void AWebMasterIsPatchedFromTheOriginalOfItsOwnYear()
        {
            // Each web test saves its archives at the server paths the repository computes itself,
            // so the result depends only on GetServerPath's layout and on the applicator.
            var accessor = new MemoryDataAccessor();
            using (var repository = new WebListBasedFormMasterRepository("Masters", accessor, new LocalFormMasterChangeMonitor()))
            {
                // There are two originals, 2023 v5 and 2024 v3, and a 2024 patch from 3 to 4; the
                // 2024 master must start from its own year's v3, not from the higher-versioned
                // 2023 one.
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(FormMasterId.Create(2023, "F1040", 0, 5), MasterType.Original), Zip("2023 v5")));
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(FormMasterId.Create(2024, "F1040", 0, 3), MasterType.Original), Zip("2024 v3")));
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(PatchMasterId.Create(2024, "F1040", 0, 3, 4)), Zip("2024 v4")));

                // The target id carries version 0, and the result is looked up as Latest at
                // version 4, the version the patch reaches.
                repository.CreatePatchApplicator().ApplyPatchesTo(FormMasterId.Create(2024, "F1040", 0, 0));

                var patched = accessor.Load<UnversionedBinaryData>(repository.GetServerPath(FormMasterId.Create(2024, "F1040", 0, 4), MasterType.Latest));
                Assert.NotNull(patched);
                // The patch archive's text differs from each original's, so reading it back shows
                // which archive became the latest master.
                Assert.Equal("2024 v4", Unzip(patched.Bytes));
            }
        }

        [Fact]
        public void AWebMasterTakesOnlyThePatchesOfItsOwnPeriod()
        {
            var accessor = new MemoryDataAccessor();
            using (var repository = new WebListBasedFormMasterRepository("Masters", accessor, new LocalFormMasterChangeMonitor()))
            {
                // Only a period-2 original exists, while patches from 3 to 4 exist for both period
                // 1 and period 2; the result must carry the period-2 text.
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(FormMasterId.Create(2024, "F941", 2, 3), MasterType.Original), Zip("Q2 v3")));
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(PatchMasterId.Create(2024, "F941", 1, 3, 4)), Zip("Q1 v4")));
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(PatchMasterId.Create(2024, "F941", 2, 3, 4)), Zip("Q2 v4")));

                repository.CreatePatchApplicator().ApplyPatchesTo(FormMasterId.Create(2024, "F941", 2, 0));

                var patched = accessor.Load<UnversionedBinaryData>(repository.GetServerPath(FormMasterId.Create(2024, "F941", 2, 4), MasterType.Latest));
                Assert.NotNull(patched);
                Assert.Equal("Q2 v4", Unzip(patched.Bytes));
            }
        }

        [Fact]
        public void AWebMasterAlreadyInLatestIsPatchedToTheNextVersion()
        {
            var accessor = new MemoryDataAccessor();
            using (var repository = new WebListBasedFormMasterRepository("Masters", accessor, new LocalFormMasterChangeMonitor()))
            {
                // The starting master is stored only as Latest at version 3, with no Original, and
                // the 3-to-4 patch must still be applied to it.
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(FormMasterId.Create(2024, "F1040", 0, 3), MasterType.Latest), Zip("2024 v3")));
                accessor.Save(new UnversionedBinaryData(repository.GetServerPath(PatchMasterId.Create(2024, "F1040", 0, 3, 4)), Zip("2024 v4")));

                repository.CreatePatchApplicator().ApplyPatchesTo(FormMasterId.Create(2024, "F1040", 0, 0));

                var patched = accessor.Load<UnversionedBinaryData>(repository.GetServerPath(FormMasterId.Create(2024, "F1040", 0, 4), MasterType.Latest));
                Assert.NotNull(patched);
                Assert.Equal("2024 v4", Unzip(patched.Bytes));
            }
        }

        /// <summary>
        /// A master or patch archive of one file.
        /// </summary>
        private static byte[] Zip(string text)
        {
            var stream = new MemoryStream();
            // IsStreamOwner = false keeps the MemoryStream open when the zip stream is disposed,
            // and disposing it finishes the archive, so ToArray returns the complete bytes.
            using (var zip = new ZipOutputStream(stream) { IsStreamOwner = false })
            {
                // Every archive holds one entry named Form.txt, which Unzip reads back by that
                // name.
                zip.PutNextEntry(new ZipEntry("Form.txt"));
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            return stream.ToArray();
        }

        private static string Unzip(byte[] archive)
        {
            // Both the ZipFile over the bytes and the entry reader are disposed once the text has
            // been read.
            using (var zip = new ZipFile(new MemoryStream(archive)))
            using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("Form.txt"))))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
