using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Sollavo.Taxes.ElectronicFiling.Proxy;
using Sollavo.Taxes.ElectronicFiling.ZipArchiver;
using Serilog;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Class that represents a submission package.
    /// </summary>
    [ComVisible(true)]
    [Guid("0389379E-BEC0-3519-8A0A-FA1F5439727A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Obsolete("DO NOT USE THIS CLASS, PERIOD. IT EXISTS ONLY FOR TWD COMPATIBILITY")]
    public class SubmissionPackageBuilder : ISubmissionPackageBuilder
    {
        /// <summary>
        /// This is Int32.MaxValue, so the limit is 2 GiB minus one byte.
        /// </summary>
        private const long maxSubmissionPackageSizeByteCount = int.MaxValue; // max 2G zip size
        /// <summary>
        /// This is 60 × 1024 × 1024 − 1 bytes (62,914,560 − 1), so an attachment of exactly 60 MiB
        /// is rejected.
        /// </summary>
        private const long maxAllowedAttachmentSize = SubmissionPackager.PackagerConstants.MaxAllowedAttachmentSize; // max size 60MB - 1
        private const string TwdXmlTemplateDir = "XMLTemplate\\";   // location of TWD efile tempate / manifest configuration file
        private IZipArchiveBuilder zipArchiveBuilder;
        private int submissionPackageItemCount;
        private List<string> supportedEfilePrefixAgencies;
        private List<EfilePackageType> efilePkgType;
        private Dictionary<string, List<EfilePackageType>> efilePrefixAgencyMap;
        private IEfile efile;

        /// <summary>
        /// Created the class instance
        /// </summary>
        public SubmissionPackageBuilder()
            : this(new ZipArchiveBuilder())
        {
            // intentionally empty
        }

        /// <summary>
        /// Creates the class instance.
        /// </summary>
        /// <param name="zipArchiveBuilder">The zip archive builder.</param>
        /// <exception cref="System.ArgumentNullException">zipArchiveBuilder</exception>
        public SubmissionPackageBuilder(IZipArchiveBuilder zipArchiveBuilder)
        {
            if (zipArchiveBuilder == null)
            {
                throw new ArgumentNullException("zipArchiveBuilder");
            }

            this.zipArchiveBuilder = zipArchiveBuilder;

            this.submissionPackageItemCount = 0;
            this.supportedEfilePrefixAgencies = new List<string>();
            this.efilePkgType = new List<EfilePackageType>();
            this.efilePrefixAgencyMap = new Dictionary<string, List<EfilePackageType>>();
        }

        /// <summary>
        /// Gets the number of items in the package
        /// </summary>
        /// <value>The number of items in the package</value>
        public int PackageItemCount
        {
            get { return this.submissionPackageItemCount; }
        }

        /// <summary>
        /// Gets or sets the submission package file name.
        /// </summary>
        /// <value>The file name.</value>
        public string SubmissionPackageFileName { get; set; }

        #region Writers

        /// <summary>
        /// Add submission package paths (i.e. manifest.xml, Efile, attachment )
        /// The manifest is added to the full submission package
        /// </summary>
        /// <param name="submissionPath">submission path</param>
        /// <param name="efile">Efile passed in by user</param>
        /// <exception cref="System.ArgumentOutOfRangeException">submissionPath</exception>
        /// <exception cref="System.ArgumentNullException">efile</exception>
        [Obsolete("Use AddEfile in PackagerPluginCore")]
        public void AddEfileToSubmissionPackage(SubmissionPackagePaths submissionPath, IEfile efile)
        {
            // Only the xml path is accepted, so the check for the xml path below always holds.
            if (submissionPath != SubmissionPackagePaths.xml)
            {
                throw new ArgumentOutOfRangeException("submissionPath");
            }

            if (efile == null)
            {
                throw new ArgumentNullException("efile");
            }

            // The efile is stored because AddFederalEfileCopy later uses it to decide whether to
            // strip the prefix, so this method has to be called first.
            this.efile = efile;

            // add a zip archive writer to submission package as an xml file
            if (submissionPath == SubmissionPackagePaths.xml)
            {
                // The manifest is added before the return XML, so its entry comes first in the
                // archive.
                this.AddManifest(efile);
            }

            this.AddEfile(submissionPath, efile);
        }

        /// <summary>
        /// Adds a copy of the federal return to the submission package
        /// </summary>
        /// <param name="federalEfile">the raw bytes of the Efile</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        [Obsolete("Use AddEfile in PackagerPluginCore")]
        public void AddFederalEfileCopy(byte[] federalEfile)
        {
            // A null array throws NullReferenceException here rather than an argument exception.
            if (federalEfile.Length == 0)
            {
                throw new ArgumentOutOfRangeException("federalEfile", "ByteCount error");
            }

            using (var memoryStream = new MemoryStream(federalEfile))
            {
                var federalReturn = new XmlDocument { XmlResolver = null };
                memoryStream.Position = 0;
                federalReturn.Load(memoryStream);

                CheckAndReplaceXmlDeclaration(federalReturn);
                // The prefix is stripped only after the declaration has been normalized, because
                // replacing the declaration reloads InnerXml.
                if (this.ShouldRemoveEfilePrefix(this.efile))
                {
                    RemoveEfilePrefix(federalReturn);
                }
                // write the raw bytes to a zip archive

                var fedRtnBytes = XmlDocToUtf8EncodedByteStream(federalReturn);
                // The federal copy always goes to the fixed entry "irs/xml/submission.xml".
                this.zipArchiveBuilder.Add("irs/" + SubmissionPackagePaths.xml.ToString()
                    + "/submission.xml", fedRtnBytes);
                this.submissionPackageItemCount++;
            }
        }

        /// <summary>
        /// Adds a binary zip media stream to the Efile package.
        /// </summary>
        /// <param name="attachmentContainerSourcePath">Path to the source attachment.</param>
        /// <param name="attachmentContainerBytes">Bytes of the stream</param>
        /// <param name="isIrsAttachment">Indicates if it's putting the attachment side of irs</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        /// <exception cref="System.ArgumentNullException"></exception>
        [Obsolete("Use AddAttachment in PackagerPluginCore")]
        public void AddBinaryAttachmentZipContainerToPackage(string attachmentContainerSourcePath, byte[] attachmentContainerBytes, bool isIrsAttachment = false)
        {
            if (String.IsNullOrEmpty(attachmentContainerSourcePath))
            {
                throw new ArgumentNullException("attachmentContainerSourcePath", "source zip file path cannot be null or empty!");
            }

            if (attachmentContainerBytes.Length == 0)
            {
                throw new ArgumentOutOfRangeException("attachmentContainerBytes", "Zip file cannot be empty!");
            }

            using (var memoryStream = new MemoryStream(attachmentContainerBytes))
            {
                var archiveExtractor = new ZipArchiveExtractor(memoryStream);

                // get filenames
                List<string> fileNames = archiveExtractor.ArchiveEntryFileNames;

                // get the file data
                if (fileNames.Count >= 1)
                {
                    foreach (var fileName in fileNames)
                    {
                        // get file data
                        byte[] attachmentFileData = archiveExtractor.GetFileBytes(fileName);
                        // IRS attachments are placed under "irs/attachment/", and state
                        // attachments under "attachment/".
                        string attachmentItemPath = ((isIrsAttachment)
                                                         ? "irs/" + SubmissionPackagePaths.attachment + "/" + fileName
                                                         : SubmissionPackagePaths.attachment + "/" + fileName);
                        this.zipArchiveBuilder.Add(attachmentItemPath, attachmentFileData);
                        this.submissionPackageItemCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the binary zip media stream to the submission package.
        /// </summary>
        /// <param name="attachmentFileName">The attachment file name.</param>
        /// <param name="attachmentData">The attachment data.</param>
        [Obsolete("Use AddFederalAttachment in PackagerPluginCore")]
        public void AddFederalEfileCopyAttachments(string attachmentFileName, byte[] attachmentData)
        {
            if (string.IsNullOrEmpty(attachmentFileName))
            {
                throw new ArgumentNullException("attachmentFileName", "filename cannot be null");
            }

            if (attachmentData.Length == 0)
            {
                throw new ArgumentOutOfRangeException("attachments", "ByteCount error");
            }
            this.zipArchiveBuilder.Add("irs/" + SubmissionPackagePaths.attachment.ToString() + "/" +
                                        attachmentFileName, attachmentData);
            this.submissionPackageItemCount++;
        }

        /// <summary>
        /// Adds the binary zip media stream to the Efile package.
        /// </summary>
        /// <param name="aArchiveFileName">The archive file name.</param>
        /// <param name="attachmentBytes">The archive bytes.</param>
        [Obsolete("Use AddAttachment in PackagerPluginCore")]
        public void AddBinaryAttachmentArchive(string aArchiveFileName, byte[] attachmentBytes)
        {
            if (string.IsNullOrEmpty(aArchiveFileName))
            {
                throw new ArgumentNullException("aArchiveFileName", "filename cannot be null");
            }

            if (attachmentBytes.Length == 0)
            {
                throw new ArgumentOutOfRangeException("attachmentBytes", "attachmentBytes bytecount error");
            }

            using (var memoryStream = new MemoryStream(attachmentBytes))
            {
                var archiveExtractor = new ZipArchiveExtractor(memoryStream);
                foreach (string fileName in archiveExtractor.ArchiveEntryFileNames)
                {
                    var attachment = archiveExtractor.GetFileBytes(fileName);
                    // Entries keep their names inside the archive, so the same name appearing in
                    // two archives is added twice under the same path.
                    this.zipArchiveBuilder.Add(SubmissionPackagePaths.attachment.ToString() + "/" +
                                                fileName, attachment);
                    this.submissionPackageItemCount++;
                }
            }
        }

        /// <summary>
        /// Add the binary attachment (i.e. W-2, California 540)
        /// </summary>
        /// <param name="submissionPath">submission path (binary/irsBinary)</param>
        /// <param name="binaryAttachmentCollection">the attachment passed by user</param>
        /// <exception cref="System.ArgumentOutOfRangeException">submissionItemPath</exception>
        /// <exception cref="System.ArgumentNullException">binaryAttachmentCollection</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">attachmet</exception>
        [Obsolete("Use AddAttachment in PackagerPluginCore")]
        public void AddBinaryAttachmentsToSubmissionPackage(SubmissionPackagePaths submissionPath, IBinaryAttachmentCollection binaryAttachmentCollection)
        {
            if (submissionPath != SubmissionPackagePaths.attachment)
            {
                throw new ArgumentOutOfRangeException("submissionItemPath should either be Attachment or IrsAttachment");
            }

            if (binaryAttachmentCollection == null)
            {
                throw new ArgumentNullException("binaryAttachmentCollection");
            }

            if (binaryAttachmentCollection.Count >= 1)
            {
                var noGoList = new List<string>();
                foreach (IBinaryAttachment attachment in binaryAttachmentCollection)
                {
                    using (var outputStream = new MemoryStream(attachment.Data))
                    {
                        // 72/86 bug - single pdf > 63MB lmt
                        // check size
                        if (outputStream.Length <= maxAllowedAttachmentSize)
                        {
                            this.zipArchiveBuilder.Add(submissionPath.ToString() + "/" + attachment.DocumentName,
                                                       outputStream);
                            this.submissionPackageItemCount++;
                        }
                        else
                        {
                            // contains filenames that cannot be added
                            noGoList.Add(attachment.DocumentName);
                            // The loop stops at the first attachment that is too big, so the ones
                            // added before it stay in the package and the ones after it are never
                            // considered.
                            break; 
                        }
                    }


                }
                // throw exception and point out attachment causing issues
                if (noGoList.Count >= 1)
                {
                    // Only the first name in the list is reported, because the throw leaves the
                    // loop.
                    foreach (var file in noGoList)
                    {
                        throw new ArgumentOutOfRangeException("attachment {0} " + file + " was not added to the submission package due to size considerations");
                    }

                }
            }
        }

        /// <summary>
        /// Builds the submission package.
        /// </summary>
        /// <param name="targetSubmissionPackagePath">The target submission package path.</param>
        /// <param name="targetSubmissionPackageFileName">Name of the target submission package file.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        [Obsolete("Use Build or Build(filename) in PackagerPluginCore")]
        public void BuildSubmissionPackage(string targetSubmissionPackagePath, string targetSubmissionPackageFileName)
        {
            if (String.IsNullOrEmpty(targetSubmissionPackagePath))
            {
                throw new ArgumentNullException("targetSubmissionPackagePath");
            }

            if (String.IsNullOrEmpty(targetSubmissionPackageFileName))
            {
                throw new ArgumentNullException("targetSubmissionPackageFileName");
            }
            // The path and file name are joined as plain text, so the path must end with a
            // separator.
            File.WriteAllBytes(targetSubmissionPackagePath + targetSubmissionPackageFileName, this.ToByteArray());
        }
        #endregion

        /// <summary>
        /// Convert the submission package to a byte[]
        /// </summary>
        /// <returns>A byte array representation of the submission package.</returns>
        [Obsolete]
        public byte[] ToByteArray()
        {
            // The size limit is checked when the package is built, not as each item is added.
            if (this.zipArchiveBuilder.ByteCount() > maxSubmissionPackageSizeByteCount)
            {
                // product exception
                throw new Exception("submission package byte size exceeded");
            }
            // convert the zip archive builder to a byte[]
            return this.zipArchiveBuilder.ToBytes();
        }

        /// <summary>
        /// Returns a value indicating whether the Efile Namespace Prefix is supported by the 
        /// agency that the efile belongs to.
        /// </summary>
        /// <param name="efileTemplateConfigFilePath">The efile template configuration file path.</param>
        /// <returns>System.Boolean.</returns>
        [Obsolete]
        public bool SupportsEfileNamespacePrefix(string efileTemplateConfigFilePath)
        {
            var config = new TwEfileConfig();
            return config.SupportsEfilePrefix(efileTemplateConfigFilePath);
        }

        #region Private Helper Methods

        /// <summary>
        /// Converts an XML Document into a UTF-8 encoded byte stream
        /// </summary>
        /// <param name="xmlDocument">Input XML Document</param>
        /// <returns>UTF-8 encoded    </returns>
        private static byte[] XmlDocToUtf8EncodedByteStream(XmlDocument xmlDocument)
        {
            var memoryStream = new MemoryStream();

            using (var writer = new StreamWriter(memoryStream, new UTF8Encoding(false)))
            {
                xmlDocument.Save(writer);
                // The bytes are taken while the writer is still open; this depends on Save having
                // already flushed the writer.
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Check and replace the XML declaration.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        private static void CheckAndReplaceXmlDeclaration(XmlDocument xmlDocument)
        {
            using (var writer = new StreamWriter(new MemoryStream(), new UTF8Encoding(false)))
            {
                XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);

                // if doc has a XML declaration, replace it
                if (xmlDocument.FirstChild is XmlDeclaration && !xmlDocument.InnerXml.StartsWith(xmldecl.InnerText))
                {
                    int index = xmlDocument.InnerXml.IndexOf("<?xml");

                    // The 6 is the length of "<?xml" plus the following space, so the text after
                    // that up to "?>" is replaced with the new declaration's text.
                    int length = xmlDocument.InnerXml.IndexOf("?>") - index - 6;

                    int position = index + 6;
                        // position at the end of <?xml the version info, which is what we're trying to preserve.

                    string xmlString = xmlDocument.InnerXml;
                    xmlString = xmlString.Remove(position, length);
                    xmlString = xmlString.Insert(position, xmldecl.InnerText);
                    // Setting InnerXml reparses the whole document, so node references taken
                    // before this call no longer belong to it.
                    xmlDocument.InnerXml = xmlString;
                    // re-write Xml stream back into memory stream
                    xmlDocument.Save(writer);
                }
            }
        }

        /// <summary>
        /// Remove the namespace prefix.
        /// </summary>
        /// <param name="nodeList">The node list.</param>
        private static void RemoveEfileNsPrefix(XmlNodeList nodeList)
        {
            for (int i = 0; i < nodeList.Count; i++)
            {
                // Nodes without a prefix return an empty string, so this comparison does not
                // throw.
                if (nodeList.Item(i).Prefix.Equals("efile", StringComparison.CurrentCultureIgnoreCase))
                {
                    nodeList.Item(i).Prefix = "";
                }
                if (nodeList.Item(i).HasChildNodes)
                {
                    RemoveEfileNsPrefix(nodeList.Item(i).ChildNodes);
                }
            }
        }

        /// <summary>
        /// Remove XML node prefix 
        /// </summary>
        /// <param name="xmlDocument"></param>
        private static void RemoveEfilePrefix(XmlDocument xmlDocument)
        {
            // Prefixes are removed only when the root element itself carries the efile prefix.
            if (null != xmlDocument.DocumentElement &&
                (xmlDocument.DocumentElement.Prefix.Equals("efile", StringComparison.CurrentCultureIgnoreCase)))
            {
                RemoveEfileNsPrefix(xmlDocument.ChildNodes);
            }
        }

        /// <summary>
        /// Adds the manifest.
        /// </summary>
        /// <param name="efile">The efile.</param>
        /// <exception cref="System.ArgumentNullException">efile  </exception>
        private void AddManifest(IEfile efile)
        {
            if (efile == null)
            {
                throw new ArgumentNullException("efile", "efile cannot be null!");
            }

            string agencyIdUsed = efile.AgencyId;

            // set the agency code to 'CABUS' for CA business
            if ("CA" == agencyIdUsed && "individual" != efile.Package)
            {
                agencyIdUsed = efile.AgencyId + "BUS";
            }
            // The "as" cast gives null for an IEfile that is not a TwEfile, so NY city returns
            // need a TwEfile.
            if (efile.AgencyId.Equals("NY", StringComparison.OrdinalIgnoreCase)
                && efile.ReturnKind.Equals("NYCITY", StringComparison.OrdinalIgnoreCase)
                && (efile as TwEfile).StateSubmissionTyp.StartsWith("FORM", StringComparison.OrdinalIgnoreCase))
            {
                (efile as TwEfile).StateSubmissionTyp = (efile as TwEfile).StateSubmissionTyp.Replace("Form", string.Empty);
            }

            using (Stream manifestData = new SubmissionManifestBuilder().BuildSubmissionManifest(agencyIdUsed, efile))
            {
                manifestData.Position = 0;

                var manifestXmlDocument = new XmlDocument();
                manifestXmlDocument.Load(manifestData);

                // The efile namespace is declared on the root so that the XPath used to find nodes
                // to suppress can match manifest elements.
                XmlAttribute eFileAttribute = manifestXmlDocument.CreateAttribute("xmlns:efile");
                eFileAttribute.Value = "http://www.irs.gov/efile";
                manifestXmlDocument.DocumentElement.SetAttributeNode(eFileAttribute);

                var twdEfileConfigObj = new TwEfileConfig();
                string twdXmlTemplateFullPath = twdEfileConfigObj.GetEfileTemplateFileName(efile.AgencyId, efile.Package);

                // twd only - not affect extenders
                if (File.Exists(twdXmlTemplateFullPath) && twdEfileConfigObj.ShouldSuppressManifestNodes(twdXmlTemplateFullPath))
                {
                    string[] suppressNodes = twdEfileConfigObj.GetManifestNodesToSuppress(twdXmlTemplateFullPath);

                    SubmissionManifestBuilder.RemoveElementsFromManifest(manifestXmlDocument, suppressNodes);
                }

                var xmlOutputStream = new MemoryStream();
                using (var writer = new StreamWriter(xmlOutputStream, new UTF8Encoding(false)))
                {
                    manifestXmlDocument.Save(writer);

                    // add the manifest to the zip archive
                    this.zipArchiveBuilder.Add(SubmissionPackagePaths.manifest.ToString() + "/manifest.xml", xmlOutputStream);
                    this.submissionPackageItemCount++;
                }
            }
        }

        /// <summary>
        /// Adds an efile to the submission package
        /// </summary>
        /// <param name="path">File path to the efile</param>
        /// <param name="efile">The efile</param>
        private void AddEfile(SubmissionPackagePaths path, IEfile efile)
        {
            // read the bytes out of the stream of the Efile
            using (var memoryStream = new MemoryStream(efile.Data))
            {
                var efileDoc = new XmlDocument { XmlResolver = null };
                memoryStream.Position = 0;
                efileDoc.Load(memoryStream);

                CheckAndReplaceXmlDeclaration(efileDoc);

                // check efile template for nodes that need to be suppressed
                var twdConfig = new TwEfileConfig();
                string twdXmlTemplateFullPath = twdConfig.GetEfileTemplateFileName(efile.AgencyId, efile.Package);

                if (File.Exists(twdXmlTemplateFullPath) && twdConfig.ShouldSuppressEfileNodes(twdXmlTemplateFullPath))
                {
                    string[] suppressNodes = twdConfig.GetEfileNodesToSuppress(twdXmlTemplateFullPath);

                    SubmissionManifestBuilder.RemoveElementsFromManifest(efileDoc, suppressNodes);
                }

                // write the raw bytes to a zip archive
                var efileBytes = XmlDocToUtf8EncodedByteStream(efileDoc);
                // The entry is named after the submission id, for example
                // "xml/<SubmissionId>.xml".
                string zipEntryPath = path + "/" + efile.SubmissionId + ".xml";
                this.zipArchiveBuilder.Add(zipEntryPath, efileBytes);
                this.submissionPackageItemCount++;
            }
        }

        /// <summary>
        /// Determines whether the efile should be striped of its
        /// prefix.
        /// </summary>
        /// <param name="efile">The efile.</param>
        /// <returns>System.Boolean.</returns>
        private bool ShouldRemoveEfilePrefix(IEfile efile)
        {
            bool removePrefix = true;

            // The package is parsed before the federal check, so a package name that cannot be
            // parsed affects federal efiles as well.
            Package formsId = Package.Parse(efile.Package, Package.NameLookupBy.Name);

            var packageTypeUtils = new PackageTypeUtils();

            if (packageTypeUtils.IsFederalAgency(efile.AgencyId))
            {
                return false;
            }

            if (this.efilePrefixAgencyMap.ContainsKey(efile.AgencyId))
            {
                this.efilePkgType = this.efilePrefixAgencyMap[efile.AgencyId];
                // Enum.Parse ignores case here, but it throws if the package name is not an
                // EfilePackageType member.
                if (this.efilePkgType.Contains((EfilePackageType) Enum.Parse(typeof (EfilePackageType), efile.Package, true)))
                    removePrefix = false;
            }
            else
            {
                if (formsId == null)
                {
                    return true;
                }

                // determine name of file used to read Efile namespace prefix support..
                string twdXmlTemplateConfig = efile.AgencyId + formsId.CharName + "efile.xml";

                // Build full path of XML template file..
                string twdXmlTemplateFullPath = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), TwdXmlTemplateDir, twdXmlTemplateConfig));

                // check if this file exists...
                if (!File.Exists(twdXmlTemplateFullPath))
                {
                    removePrefix = true;
                }

                // twd only - not affect extenders
                var twdConfigObj = new TwEfileConfig();
                // The template is still queried even when the file does not exist, so the outcome
                // for a missing file depends on SupportsEfilePrefix.
                if (twdConfigObj.SupportsEfilePrefix(twdXmlTemplateFullPath))
                {
                    removePrefix = false;
                }
            }
            return removePrefix;
        }

        #endregion
    }
}
