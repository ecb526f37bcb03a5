extern alias Runtime;
using System;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation.Records;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Xunit;
using Record = Sollavo.Core.IO.Records.Record;

namespace Sollavo.IntelliForms.Tests.Runtime.Structure
{
    /// <summary>
    /// A formset goes into its zip package (metadata, data and attachments, encrypted with the
    /// application key) and comes back with its forms, sheets and cell values; a form's
    /// presentation record comes back from its versioned record stream.
    /// </summary>
    public class FormsetPackagingTests
    {
        public FormsetPackagingTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        [Fact]
        public void FormsetRoundTripsThroughItsZipPackage()
        {
            IFormsetData formset = new FormsetDataFactory().Create(Guid.NewGuid().ToString());
            bool created;
            formset.Cells.GetOrCreateItem("TaxYear", out created).Value = Variant.Create(2023);
            IFormData form = formset.Forms.GetOrCreateItem(new FormKey("F1040", 1), out created);
            form.Cells.GetOrCreateItem("FilerName", out created).Value = Variant.Create("Ada Lovelace");
            form.Sheets.GetOrCreateItem("Page1", out created).Cells.GetOrCreateItem("Wages", out created).Value = Variant.Create(51234.5);

            var packager = new FormsetZipPackager();
            var package = new MemoryStream();
            packager.ToStream(formset, package);
            package.Position = 0;
            IFormsetData read = packager.FromStream(package);

            Assert.Equal(2023, read.Cells.GetItem("TaxYear").Value.AsInt32);
            IFormData readForm = read.Forms.GetItem(new FormKey("F1040", 1));
            Assert.NotNull(readForm);
            Assert.Equal("Ada Lovelace", readForm.Cells.GetItem("FilerName").Value.AsString);
            Assert.Equal(51234.5, readForm.Sheets.GetItem("Page1").Cells.GetItem("Wages").Value.AsDouble);
            Assert.False(read.Modified);
        }

        [Fact]
        public void FormPresentationRecordRoundTrips()
        {
            var record = new FormPresentationRecord();
            record.Initialize();
            record.Name = "F1040";
            var sheet = new SheetPresentationRecord();
            sheet.Initialize();
            sheet.Name = "Page1";
            sheet.Index = 1;
            sheet.RowPageBreaks = new[] { new RowPageBreakRecord { Row = 300 } };
            record.Sheets = new[] { sheet };
            record.ValueFormats = new[] { new ValueFormatRecord { Format = "#,##0.00" } };

            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                Record.Write(writer, record);
            }
            stream.Position = 0;
            var read = Record.Read<FormPresentationRecord>(new RuntimeBinaryReader(stream));

            Assert.Equal("F1040", read.Name);
            Assert.Equal("#,##0.00", read.ValueFormats[0].Format);
            Assert.Equal("Page1", read.Sheets[0].Name);
            Assert.Equal(300, read.Sheets[0].RowPageBreaks[0].Row);
        }
    }
}
