/*
 * Each test builds a submission package in memory, unzips the result and checks which entries it
 * holds and what their XML says. Transform adds the given templates to an identity stylesheet, so
 * a test changes one node and copies everything else. FederalReturn supplies a 1040 return whose
 * Data is a very small return document. The first test goes through SubmissionPackageHelper. The
 * others use SubmissionPackageHost, SubmissionManifestBuilder or TwEfile directly: they check that
 * a package missing its return is refused, where a byte manifest lands, how a federal copy file is
 * loaded and how a state manifest is built.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Sollavo.Taxes.ElectronicFiling;
using Sollavo.Taxes.ElectronicFiling.Proxy;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager;
using Sollavo.Taxes.ElectronicFiling.ZipArchiver;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Taxes
{
    /// <summary>
    /// A submission package is built for a return the test makes: the manifest generated from the
    /// efile, the return XML passed through an XSLT, both zipped.
    /// </summary>
    public class EfileSubmissionPackageTests
    {
        /// <summary>
        /// The XSLT prefix efile and the XPath prefix e are both bound to this namespace, so
        /// template matches and queries find the return's default-namespace elements only while the
        /// two stay equal.
        /// </summary>
        private const string Efile = "http://www.irs.gov/efile";

        /// <summary>
        /// The first template copies every attribute and node recursively. Under XSLT's default
        /// priorities, a more specific pattern passed in templates wins over it, so only that node
        /// changes. An empty templates string yields a plain copy.
        /// </summary>
        private static XslCompiledTransform Transform(string templates)
        {
            var xslt = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:efile='" + Efile + "'>" +
                       "<xsl:template match='@*|node()'><xsl:copy><xsl:apply-templates select='@*|node()'/></xsl:copy></xsl:template>" +
                       templates + "</xsl:stylesheet>";
            var transform = new XslCompiledTransform();
            // The stylesheet is compiled when it is loaded, so a malformed template string throws
            // here, before any packaging starts.
            transform.Load(XmlReader.Create(new StringReader(xslt)));
            return transform;
        }

        private static TwEfile FederalReturn()
        {
            // SubmissionId also names the return's zip entry (xml/12345620230010000001.xml).
            // TaxPeriodEndDt comes back in the manifest as the date only, 2023-12-31. The
            // SoftwareId draft in Data is what the return transform replaces.
            return new TwEfile
            {
                AgencyId = "US",
                Package = "individual",
                ReturnKind = "1040",
                SubmissionId = "12345620230010000001",
                Efin = "123456",
                TaxYr = "2023",
                GovernmentCd = GovernmentCodeType.IRS,
                FederalSubmissionTypeCd = EfileSubmissionType.GetIrsSubmissionType("1040"),
                TaxPeriodBeginDt = new DateTime(2023, 1, 1),
                TaxPeriodEndDt = new DateTime(2023, 12, 31),
                Data = Encoding.UTF8.GetBytes("<Return xmlns='" + Efile + "'><ReturnHeader><ReturnTypeCd>1040</ReturnTypeCd>" +
                                              "<SoftwareId>draft</SoftwareId></ReturnHeader></Return>")
            };
        }

        /// <summary>
        /// Reads one zip entry's bytes and parses them as XML; a missing or non-XML entry fails the
        /// test here.
        /// </summary>
        private static XmlDocument Entry(ZipArchiveExtractor zip, string name)
        {
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(zip.GetFileBytes(name)));
            return doc;
        }

        [Fact]
        public void PackageHoldsTheManifestAndTheTransformedReturn()
        {
            // The packager host looks for plug-in packagers in the Plugins folder it ships with.
            Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "Plugins"));
            var host = SubmissionPackageHelper.GetSubmissionPackage("US", "1040", "Individual");
            var efile = FederalReturn();

            // The template writes EFIN 654321 while the efile's own Efin is 123456, so the
            // manifest assertion on 654321 shows the transform was applied to the generated
            // manifest.
            host.AddManifest(SubmissionPackagePaths.manifest, efile,
                Transform("<xsl:template match='efile:EFIN'><EFIN xmlns='" + Efile + "'>654321</EFIN></xsl:template>"));
            // The template matches only the text inside SoftwareId, so the element and its
            // namespace are copied as they are and only draft becomes SOLLAVO01.
            host.AddEfile(SubmissionPackagePaths.xml, efile,
                Transform("<xsl:template match='efile:SoftwareId/text()'>SOLLAVO01</xsl:template>"));

            var zip = new ZipArchiveExtractor(new MemoryStream(host.ToByteArray()));
            // The manifest entry comes before the return entry, and the return entry is named
            // after SubmissionId.
            Assert.Equal(new[] { "manifest/manifest.xml", "xml/12345620230010000001.xml" }, zip.ArchiveEntryFileNames.ToArray());

            // The elements sit in a default namespace, so an XPath query must use a bound prefix;
            // an unprefixed name would match only elements with no namespace.
            var ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("e", Efile);
            var manifest = Entry(zip, "manifest/manifest.xml");
            Assert.Equal("IRSSubmissionManifest", manifest.DocumentElement.LocalName);
            Assert.Equal("12345620230010000001", manifest.SelectSingleNode("//e:SubmissionId", ns).InnerText);
            Assert.Equal("654321", manifest.SelectSingleNode("//e:EFIN", ns).InnerText);
            Assert.Equal("1040", manifest.SelectSingleNode("//e:FederalSubmissionTypeCd", ns).InnerText);
            Assert.Equal("2023-12-31", manifest.SelectSingleNode("//e:TaxPeriodEndDt", ns).InnerText);

            var submission = Entry(zip, "xml/12345620230010000001.xml");
            Assert.Equal("SOLLAVO01", submission.SelectSingleNode("//e:SoftwareId", ns).InnerText);
            Assert.Equal("1040", submission.SelectSingleNode("//e:ReturnTypeCd", ns).InnerText);
        }

        [Fact]
        public void PackageWithoutItsReturnIsReported()
        {
            // Only a manifest is added here, and no return. Build then fails with the SubmissionID
            // message instead of producing a package.
            var host = new SubmissionPackageHost();
            host.AddManifest(SubmissionPackagePaths.manifest, FederalReturn(), Transform(""));

            var error = Assert.Throws<InvalidOperationException>(() => host.Build());
            Assert.Equal("SubmissionID must be set", error.Message);
            // The byte overload is refused with ArgumentOutOfRangeException when given submission
            // id 1, no bytes and an empty string.
            Assert.Throws<ArgumentOutOfRangeException>(() => host.AddEfile(SubmissionPackagePaths.xml, "1", new byte[0], ""));
        }

        [Fact]
        public void AFederalManifestAddedAsBytesGoesUnderIrs()
        {
            var host = new SubmissionPackageHost();
            var manifest = Encoding.UTF8.GetBytes("<IRSSubmissionManifest xmlns='" + Efile + "'><SubmissionId>12345620230010000001</SubmissionId></IRSSubmissionManifest>");

            // Given the irs path, the manifest entry is placed under an irs folder,
            // irs/manifest/manifest.xml, and is the only entry.
            host.AddManifest(SubmissionPackagePaths.irs, manifest, Transform(""));

            var zip = new ZipArchiveExtractor(new MemoryStream(host.ToByteArray()));
            Assert.Equal(new[] { "irs/manifest/manifest.xml" }, zip.ArchiveEntryFileNames.ToArray());
        }

        [Fact]
        public void TheFederalCopyOfAStateReturnIsLoadedForAFourDigitYear()
        {
            var folder = Path.Combine(Path.GetTempPath(), "efl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The file name holds the Tin set below. The test expects
                // GetStateRequiredFederalEfile to find this file in the folder and put its three
                // bytes into FederalCopyBytes.
                File.WriteAllBytes(Path.Combine(folder, "E3123456789iUS0001.EFL"), new byte[] { 1, 2, 3 });
                var efile = new TwEfile { TaxYr = "2023", Tin = "123456789", Package = "individual" };

                // The folder is passed with a trailing separator, in the form of a path prefix.
                efile.GetStateRequiredFederalEfile(folder + Path.DirectorySeparatorChar);

                Assert.Equal(new byte[] { 1, 2, 3 }, efile.FederalCopyBytes);
            }
            finally
            {
                // Runs even when an assertion fails, so the temp folder does not outlive the test.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void StateManifestCarriesTheCategoryAndTheIdentifyingItems()
        {
            var efile = FederalReturn();
            efile.AgencyId = "NY";
            // NY and ST are parsed into one government code, which the manifest writes as NYST.
            efile.GovernmentCd = new GovernmentCodeTypeParser().ParseGovernmentCodeType("NY", "ST");
            // Category parsing takes IND, while lower-case ind is refused at the end of the test,
            // so the match is case-sensitive.
            efile.SubmissionCategoryCd = new StateSubmissionCategoryParser().ParseStateSubmissionType("IND");
            efile.PrimarySSN = "123456789";
            efile.PrimaryNameControlTxt = "DOEJ";
            efile.AddStateChoiceItemElements();

            var stream = new SubmissionManifestBuilder().BuildSubmissionManifest(efile.AgencyId, efile);
            // Rewound so the XmlDocument reads from the start of what the builder wrote.
            stream.Position = 0;
            var manifest = new XmlDocument();
            manifest.Load(stream);
            var ns = new XmlNamespaceManager(manifest.NameTable);
            ns.AddNamespace("e", Efile);

            // A state agency gets a StateSubmissionManifest root, where the federal test got
            // IRSSubmissionManifest.
            Assert.Equal("StateSubmissionManifest", manifest.DocumentElement.LocalName);
            Assert.Equal("NYST", manifest.SelectSingleNode("//e:GovernmentCd", ns).InnerText);
            Assert.Equal("IND", manifest.SelectSingleNode("//e:SubmissionCategoryCd", ns).InnerText);
            Assert.Equal("123456789", manifest.SelectSingleNode("//e:PrimarySSN", ns).InnerText);
            Assert.Equal("DOEJ", manifest.SelectSingleNode("//e:PrimaryNameControlTxt", ns).InnerText);
            Assert.Throws<ArgumentOutOfRangeException>(() => new StateSubmissionCategoryParser().ParseStateSubmissionType("ind"));
        }
    }
}
