/*
 * Drives the SuperForms-to-client-XML conversion end to end with PDF files built on the fly. Each
 * test instance owns a fresh temp folder, which Dispose deletes with its contents. WriteStf puts a
 * page into a PDF and, when given form XML, links a stream holding it under /SuperForm. An
 * STFConversion is created, Initialize is given the Maps folder beside the test binaries, and Year
 * is set before a file is converted. The tests read back single-file output, reuse of one
 * conversion, ProcessForms logging, and Initialize failing without the maps.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MELRILIX.SuperformsConversion;
using PdfSharp.Pdf;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Conversion
{
    /// <summary>
    /// SuperForms documents are PDF files whose /SuperForm stream holds the form XML; the shipped
    /// Maps/stfconversion.xml maps their fields onto IntelliForms client XML.
    /// </summary>
    public class SuperFormsConversionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("stf").FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static string MapsFolder
        {
            // The cross-reference maps sit under the build output's Maps folder. The last test
            // points Initialize elsewhere to see it fail.
            get { return Path.Combine(AppContext.BaseDirectory, "Maps"); }
        }

        /// <summary>
        /// Writes a one-page PDF; with form XML it carries the /SuperForm stream, as SuperForms
        /// saved its documents.
        /// </summary>
        private string WriteStf(string name, string formXml)
        {
            var doc = new PdfDocument();
            PdfPage page = doc.AddPage();
            // A null formXml leaves a plain one-page PDF, which the log test uses as a file with
            // no SuperForm stream.
            if (formXml != null)
            {
                var superForm = new PdfDictionary(doc);
                // Latin1 turns each character into one byte.
                superForm.CreateStream(Encoding.Latin1.GetBytes(formXml));
                // Adding the dictionary as an indirect object of the document lets the page hold a
                // reference to it.
                doc.Internals.AddObject(superForm);
                page.Elements.SetReference("/SuperForm", superForm);
            }
            string path = Path.Combine(_dir, name);
            doc.Save(path);
            return path;
        }

        [Fact]
        public void ProfileIsConvertedToClientXmlThroughTheCrossReference()
        {
            // Four text fields: two with names, one holding only a space, and one with a ref that
            // the maps do not name.
            string file = WriteStf("smith.profile",
                "<?xml version=\"1.0\"?>\n<!DOCTYPE form SYSTEM \"http://files.stf.com/dtd/xml_pdf_form_2.dtd\">\n" +
                "<form ref=\"individual profile\"><page ref=\"pg1\">" +
                "<text ref=\"IndFFName\"><data>Ann</data></text>" +
                "<text ref=\"IndFLName\"><data>Lee</data></text>" +
                "<text ref=\"IndCity\"><data> </data></text>" +
                "<text ref=\"NotMapped\"><data>x</data></text>" +
                "</page></form>");

            var conversion = new STFConversion();
            conversion.Initialize(MapsFolder);
            conversion.Year = 2008;
            // The output is a string of client XML, parsed below so that it can be queried with
            // XPath.
            string xml = conversion.ConvertFormToXMLString(file, "");

            var client = new XmlDocument();
            client.LoadXml(xml);
            // The form element must carry the asserted id with count 1, and must hold page 1.
            XmlNode page = client.SelectSingleNode("/client/form[@id='0b013e318002b067'][@count='1']/page[@id='1']");
            Assert.NotNull(page);
            Assert.Equal("Ann", page.SelectSingleNode("field[@id='23']").InnerText);
            Assert.Equal("Lee", page.SelectSingleNode("field[@id='25']").InnerText);
            // Blank fields and fields the cross reference does not name are not written.
            Assert.Equal(2, page.SelectNodes("field").Count);
        }

        [Fact]
        public void SecondFileOnTheSameConversionHoldsOnlyItsOwnData()
        {
            // Both files share the same form head and differ only in the IndFFName value.
            const string head = "<?xml version=\"1.0\"?>\n<form ref=\"individual profile\"><page ref=\"pg1\">";
            string first = WriteStf("smith.profile", head + "<text ref=\"IndFFName\"><data>Ann</data></text></page></form>");
            string second = WriteStf("jones.profile", head + "<text ref=\"IndFFName\"><data>Bob</data></text></page></form>");

            var conversion = new STFConversion();
            conversion.Initialize(MapsFolder);
            conversion.Year = 2008;
            // The output of the first file is dropped. Only the second call's XML is checked.
            conversion.ConvertFormToXMLString(first, "");
            string xml = conversion.ConvertFormToXMLString(second, "");

            var client = new XmlDocument();
            client.LoadXml(xml);
            // A single field 23 holding Bob shows that Ann from the first file did not carry over
            // into the second file's output.
            XmlNodeList names = client.SelectNodes("/client/form/page/field[@id='23']");
            Assert.Single(names);
            Assert.Equal("Bob", names[0].InnerText);
        }

        [Fact]
        public void FileWithoutSuperFormStreamIsReportedInTheLog()
        {
            string clientFolder = Path.Combine(_dir, "client");
            Directory.CreateDirectory(clientFolder);
            // The file sits in the client subfolder, and ProcessForms is given both that folder
            // and the temp root.
            WriteStf(Path.Combine("client", "plain.profile"), null);

            var conversion = new STFConversion();
            conversion.Initialize(MapsFolder);
            conversion.Year = 2008;
            // LoadCulture is called before ProcessForms, the only test here that calls it.
            conversion.LoadCulture("");
            var logXml = new XmlDocument();
            // ConversionLog takes the log document by ref, and its entries are read from logXml
            // afterwards.
            XmlDocument client = conversion.ProcessForms(_dir, clientFolder, Level.Profiles, new ConversionLog(ref logXml));

            // No client document comes back when the only file has no SuperForm stream.
            Assert.Null(client);
            XmlNode entry = logXml.SelectSingleNode("/logs/log[@id='4'][@type='diagnostic']");
            Assert.NotNull(entry);
            Assert.Contains("plain.profile", entry.InnerText);
            Assert.NotNull(logXml.SelectSingleNode("/logs/log[@id='53']"));
        }

        [Fact]
        public void MissingCrossReferenceFailsInitialize()
        {
            var conversion = new STFConversion();
            // The temp folder has no Maps files. Assert.Throws matches only the exact Exception
            // type, not derived ones, and its message must be "Error5".
            Exception error = Assert.Throws<Exception>(() => conversion.Initialize(_dir));
            Assert.Equal("Error5", error.Message);
        }
    }
}
