using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ProfileImports
{
    /// <summary>
    /// A SuperForms folder read as Import Profile Data reads it (the start's
    /// composition gives the converter its paths), its rows matched with the saved profiles as the
    /// review dialog matches them.
    /// </summary>
    public class SuperFormsImportTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("sfimport").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void IndividualWithoutFirstNameIsMatchedAsBlankFirstName()
        {
            // A SuperForms document is a PDF whose /SuperForm stream holds the form XML.
            var doc = new PdfDocument();
            var superForm = new PdfDictionary(doc);
            superForm.CreateStream(Encoding.Latin1.GetBytes(
                "<?xml version=\"1.0\"?>\n<!DOCTYPE form SYSTEM \"http://files.stf.com/dtd/xml_pdf_form_2.dtd\">\n" +
                "<form ref=\"individual profile\"><page ref=\"pg1\"><text ref=\"IndFLName\"><data>Lee</data></text></page></form>"));
            doc.Internals.AddObject(superForm);
            doc.AddPage().Elements.SetReference("/SuperForm", superForm);
            doc.Save(Path.Combine(_dir, "lee.profile"));

            using var composition = new IntelliFormsComposition(new TypeCatalog());
            var row = Assert.Single(ProfileImportHelper.GetProfileImportRepositoryFromFolder(_dir).Rows);
            Assert.Null(row.GetValue(SuperFormsIndividualMetadata.FirstNameKey));

            var saved = new ProfileDescriptor("p1");
            saved.SetValue(ProfileDescriptor.IndividualLastNameKey, "Lee");
            Assert.Equal("Yes", ProfileImportHelper.ProfileExists(new[] { saved }, row,
                ProfileImportHelper.ImportTypes.SuperForms, ProfileTypes.Individual));
        }
    }
}
