namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using Serilog;
    using ZipArchiver;
    using Attributes;

    /// <summary>
    /// Provides a default implementation of the ISubmissionPackage interface.
    /// Should be sufficient for most implementations.
    /// </summary>    
	[SubmissionPackagePlugin("Default.Submission.dll")]
    public class DefaultSubmissionPackage : ISubmissionPackage
    {
        /// <summary>
        /// One logger is shared by every instance and by subclasses, so entries from a state
        /// package are tagged with this class as their source context.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<DefaultSubmissionPackage>();

        protected string submissionId;
        protected XmlDocument submissionManifest;
        protected XslCompiledTransform submissionManifestTransform;
        protected IEfile efile;
        protected ITwEfile twEfile;
        protected IEfile irsEfile;
        protected BinaryAttachment binaryAttachment;
        protected IBinaryAttachmentCollection attachments;
        protected IBinaryAttachmentCollection irsAttachments;

        protected IZipArchiveBuilder zipArchiveBuilder;
        /// <summary>
        /// The cap equals int.MaxValue (2,147,483,647 bytes). It is checked only in ToByteArray;
        /// Build writes the archive without this check.
        /// </summary>
        private const long maxSubmissionPackageSizeByteCount = int.MaxValue;

        public DefaultSubmissionPackage() : this(new ZipArchiveBuilder())
        {
        }

        // DI Constructor
        public DefaultSubmissionPackage(IZipArchiveBuilder zipArchiveBuilder)
        {
            _log.Verbose("Submission Package Type: Default.Submission.dll");
            this.zipArchiveBuilder = zipArchiveBuilder;
            // Every manifest overload loads into this one document and replaces its contents, so
            // SubmissionManifest reflects only the last manifest that was added.
            this.submissionManifest = new XmlDocument();
            this.submissionManifestTransform = new XslCompiledTransform();
            this.attachments = new BinaryAttachmentCollection();
            this.irsAttachments = new BinaryAttachmentCollection();
        }

        #region Properties

        /// <summary>
        /// The packager type.
        /// </summary>
        public string SubmissionPackageTypeKey => "Default.Submission.dll";

        /// <summary>
        /// The jurisdiction submission ID.
        /// </summary>
        public string SubmissionID => this.submissionId;

        /// <summary>
        /// The submission manifest.
        /// </summary>
        public XmlDocument SubmissionManifest => this.submissionManifest;

        /// <summary>
        /// The Xml tranform to apply to the submission manifest.
        /// </summary>
        public XslCompiledTransform SubmissionManifestTransform => this.submissionManifestTransform;

        /// <summary>
        /// The E-File.
        /// </summary>
        public IEfile Efile => this.efile;

        /// <summary>
        /// The TaxWorks Output (TwEfile) XML.
        /// In most cases, this will be <see cref="ISubmissionPackage.Efile"/> just in the TaxWorks format rather than compliant IEfile format.
        /// </summary>
        public ITwEfile TwEfile => this.twEfile;
        
        /// <summary>
        /// The Federal E-File.
        /// </summary>
        public IEfile IrsEfile => this.irsEfile;

        /// <summary>
        /// The jurisdiction binary attachments.
        /// </summary>
        public IBinaryAttachmentCollection Attachments => this.attachments;

        /// <summary>
        /// The Federal binary attachments.
        /// </summary>
        public IBinaryAttachmentCollection IrsAttachments => this.irsAttachments;

        #endregion

        #region Methods - Public

        /// <summary>
        /// Add an E-File to the package.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        public void AddEfile(SubmissionPackagePaths path, string efileFileNamePath, string submissionId)
        {
            // An empty path is reported as ArgumentNullException, the same as a null one. The
            // other string checks in this class follow the same rule.
            if (string.IsNullOrEmpty(efileFileNamePath))
            {
                throw new ArgumentNullException(nameof(efileFileNamePath));
            }

            if (!File.Exists(efileFileNamePath))
            {
                throw new FileNotFoundException(efileFileNamePath);
            }

            // The file is read whole into memory. The id stored by the byte[] overload comes from
            // the argument, not from the file contents.
            var efileXml = File.ReadAllBytes(efileFileNamePath);

            AddEfile(path, submissionId, efileXml);

        }

        /// <summary>
        /// Adds an E-File to the package as an IEFile object (contains XML data).
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        public void AddEfile(SubmissionPackagePaths path, IEfile efile)
        {
            // An empty stylesheet URI means the e-file is added as it stands, with no transform.
            AddEfile(path, efile, "");
        }

        /// <summary>
        /// Add an E-File to the package with potential transformations.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the E-File prior to adding.</param>
        public void AddEfile(SubmissionPackagePaths path, IEfile efile, string styleSheetUri)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }
            // SetEfile runs before the data is parsed, so a malformed e-file still replaces the
            // stored e-file and submission id before the exception is thrown.
            this.SetEfile(path, efile);
            _log.Verbose("Adding efile to package.");

            using (var ms = new MemoryStream(efile.Data))
            {
                AddEfile(path, efile.SubmissionId, styleSheetUri, ms);
            }
        }

        /// <summary>
        /// Add an E-File to the package.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile)
        {
            AddEfile(path, submissionId, efile, "");
        }

        /// <summary>
        /// Add an E-File to the package with potential transformations.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the E-File prior to adding.</param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile, string styleSheetUri)
        {
            // This overload requires a submission id, because the id also names the archive entry
            // "xml/{id}.xml".
            if (string.IsNullOrEmpty(submissionId))
            {
                throw new ArgumentNullException(nameof(submissionId));
            }

            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            if (efile.Length == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(efile), "EFile must not be empty.");
            }

            _log.Verbose("Adding efile to package.");
            // The id is stored before the XML is parsed, so a parse failure still leaves it set
            // for Build().
            this.submissionId = submissionId;

            using (var msEfileOriginal = new MemoryStream(efile))
            {
                AddEfile(path, submissionId, styleSheetUri, msEfileOriginal);
            }
        }

        /// <summary>
        /// Add an E-File to the package with potential transformations.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        /// <param name="transform">An optional XSL transform to use to transform the E-File prior to adding.</param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile, XslCompiledTransform transform)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            if (transform == null)
            {
                throw new ArgumentNullException(nameof(transform));
            }

            _log.Verbose("Adding efile to package.");
            // This overload does not check for null or empty ids. The id is stored as given, and
            // GetEfileSubmissionPackagePath falls back to "submission" when naming the entry.
            this.submissionId = submissionId;

            var xml = new XmlDocument();
            using (var ms = new MemoryStream(efile))
            {
                ms.Position = 0;
                xml.Load(ms);

                _log.Verbose("Transforming efile");
                using (var msEfile = new MemoryStream())
                {
                    transform.Transform(new XmlNodeReader(xml), new XsltArgumentList(), msEfile);
                    _log.Verbose("Transforming completed.");

                    // Save it back to the xml doc
                    /* NOTE - to prevent possible UTF-8 BOM issues we convert it back to a Xml doc 
                     * and send that back out... */
                    msEfile.Position = 0;
                    // Transform output is parsed again and written below through a
                    // UTF8Encoding(false) writer, so the entry carries no byte order mark whatever
                    // encoding the stylesheet declares.
                    xml.Load(msEfile);
                }

                // This stream is not disposed here. It is handed to the archive builder, which
                // must still be able to read it after the writer is disposed.
                var msEfileOut = new MemoryStream();
                using (var sw = new StreamWriter(msEfileOut, new UTF8Encoding(false)))
                {
                    xml.Save(sw);

                    this.zipArchiveBuilder.Add(GetEfileSubmissionPackagePath(path, submissionId), msEfileOut);
                    _log.Verbose("Efile successfully added to package.");
                    return;
                }
            }
        }

        /// <summary>
        /// Adds an E-File to the package as an ITwEfile object (essentially IEFile in TaxWorks format)
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The ITwEfile.</param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile)
        {
            AddEfile(path, efile, "");
        }

        /// <summary>
        /// Add an E-File to the package with potential transformations.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The E-File.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the E-File prior to adding.</param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }
            this.SetEfile(path, efile);
            _log.Verbose("Adding efile to package.");

            using (var ms = new MemoryStream(efile.Data))
            {
                AddEfile(path, efile.SubmissionId, styleSheetUri, ms);
            }
        }

        /// <summary>
        /// Adds an E-File to the package.
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The ITwEfile (TW's native format).</param>
        /// <param name="transform">An optional XSL transform to use to transform the E-File prior to adding.</param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            if (transform == null)
            {
                throw new ArgumentNullException(nameof(transform));
            }
            this.SetEfile(path, efile);
            _log.Verbose("Adding efile to package.");

            var xml = new XmlDocument();
            using (var ms = new MemoryStream(efile.Data))
            {
                ms.Position = 0;
                xml.Load(ms);

                // This writer's output stream is never used. The transform below reads from the
                // DOM and writes its raw output, so this overload, unlike the byte[] overload,
                // does not re-serialise without a BOM.
                using (var writer = new StreamWriter(new MemoryStream(), new UTF8Encoding(false)))
                {
                    xml.Save(writer);

                    using (var msEfile = new MemoryStream())
                    {
                        _log.Verbose("Transforming efile");
                        transform.Transform(new XmlNodeReader(xml), new XsltArgumentList(), msEfile);

                        _log.Verbose("Transforming completed.");

                        // The entry name comes from the e-file's own SubmissionId, which SetEfile
                        // also stored above.
                        this.zipArchiveBuilder.Add(GetEfileSubmissionPackagePath(path, efile.SubmissionId), msEfile);
                        _log.Verbose("Efile successfully added to package.");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest)
        {
            AddManifest(path, manifest, "");
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the manifest prior to adding.</param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest, string styleSheetUri)
        {
            // The null and empty checks run only in this overload. The XslCompiledTransform
            // overload passes the bytes on without checking them.
            if (manifest == null)
            {
                throw new ArgumentNullException(nameof(manifest));
            }

            if (manifest.Length == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(manifest), "Manifest must not be empty");
            }

            _log.Verbose("Adding manifest to package.");

            using (var msManifest = new MemoryStream(manifest))
            {
                AddManifest(path, msManifest, styleSheetUri);
            }
        }


        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <param name="transform">An optional XSL transform to use to transform the manifest prior to adding.</param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest, XslCompiledTransform transform)
        {
            if (transform == null)
            {
                throw new ArgumentNullException(nameof(transform));
            }

            _log.Verbose("Adding manifest to package.");

            using (var ms = new MemoryStream(manifest))
            {
                ms.Position = 0;
                // The manifest is parsed into the shared document and gets the efile prefix, but
                // what is archived is the transform of the raw bytes. So the added prefix does not
                // reach the archived output, and SubmissionManifest keeps the pre-transform form.
                this.submissionManifest.Load(ms);

                AddEfileNamespacePrefixToManifest(ref this.submissionManifest);

                using (var msManifest = new MemoryStream())
                {
                    ms.Position = 0;
                    var xml = new XPathDocument(ms);
                    var arguments = new XsltArgumentList();

                    _log.Verbose("Transforming manifest.");
                    transform.Transform(xml, arguments, msManifest);
                    _log.Verbose("Manifest transformed successfully.");

                    _log.Verbose("Adding manifest to package.");
                    // The entry name follows path, so an irs manifest is placed under irs/.
                    this.zipArchiveBuilder.Add(this.GetManifestPath(path), msManifest);
                    _log.Verbose("Manifest successfully added to package.");
                    return;
                }
            }
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="efile">The efile.</param>
        public void AddManifest(SubmissionPackagePaths path, IEfile efile)
        {
            // No stylesheet is applied here, and SubmissionType is left unchanged.
            AddManifest(path, efile, "", false);
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="efile">The efile.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the manifest prior to adding.</param>
        public void AddManifest(SubmissionPackagePaths path, IEfile efile, string styleSheetUri, bool applyTWOCANonResHack=false)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            var agencyId = efile.AgencyId;
            _log.Verbose("Generating manifest.");

            using (var msManifest = new SubmissionManifestBuilder().BuildSubmissionManifest(agencyId, efile))
            {
                this.AddManifest(path, msManifest, styleSheetUri, applyTWOCANonResHack);
            }

        }

        /// <summary>
        /// Adds a manifest for an E-File to the package as an ITwEfile object (essentially IEFile in TaxWorks format)
        /// </summary>
        /// <param name="path">The E-File path indicating whether it must be in a nested directory.</param>
        /// <param name="efile">The ITwEfile.</param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile)
        {
            AddManifest(path, efile, "");
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="efile">The efile.</param>
        /// <param name="styleSheetUri">An optional XSL file to use to transform the manifest prior to adding.</param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            var agencyId = efile.AgencyId;
            _log.Verbose("Generating manifest.");

            using (Stream msManifest = new SubmissionManifestBuilder().BuildSubmissionManifest(agencyId, efile))
            {
                this.AddManifest(path, msManifest, styleSheetUri, false);
            }
        }

        /// <summary>
        /// Add the manifest to the submission.
        /// </summary>
        /// <param name="efile">The efile.</param>
        /// <param name="transform">An optional XSL transform to use to transform the manifest prior to adding.</param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform)
        {
            if (efile == null)
            {
                throw new ArgumentNullException(nameof(efile));
            }

            if (transform == null)
            {
                throw new ArgumentNullException(nameof(transform));
            }

            var agencyId = efile.AgencyId;
            _log.Verbose("Generating manifest.");

            using (var msManifest = new SubmissionManifestBuilder().BuildSubmissionManifest(agencyId, efile))
            {
                msManifest.Position = 0;
                this.submissionManifest.Load(msManifest);

                AddEfileNamespacePrefixToManifest(ref this.submissionManifest);

                using (var ms = new MemoryStream())
                {
                    _log.Verbose("Transforming manifest.");
                    transform.Transform(new XmlNodeReader(this.submissionManifest), new XsltArgumentList(), ms);
                    _log.Verbose("Manifest transformed successfully.");

                    ms.Position = 0;
                    // The transform output replaces the shared manifest document and is written
                    // again without a BOM, so SubmissionManifest holds the transformed form.
                    this.submissionManifest.Load(ms);

                    var msEfile = new MemoryStream();
                    using (var sw = new StreamWriter(msEfile, new UTF8Encoding(false)))
                    {
                        this.submissionManifest.Save(sw);
                        _log.Verbose("Adding manifest to submission package.");

                        var archivePath = this.GetManifestPath(path);
                        this.zipArchiveBuilder.Add(archivePath, msEfile);
                        _log.Verbose("Manifest successfully added to package.");
                        return;
                    }
                }
            }
        }
        #endregion

        #region Methods - Protected


        /// <summary>
        /// The prefix is added as an attribute on the root element. The ref parameter is not
        /// reassigned; the document is changed in place. A document with no root element throws
        /// here.
        /// </summary>
        protected static void AddEfileNamespacePrefixToManifest(ref XmlDocument xml)
        {
            var attr = xml.CreateAttribute("xmlns:efile");
            attr.Value = "http://www.irs.gov/efile";
            xml.DocumentElement.SetAttributeNode(attr);
        }

        /// <summary>
        /// Adds the jurisdictional binary attachments contained in the given zip file to the package, then deletes the file.
        /// </summary>
        /// <param name="attachmentFileName">The zip file containing the attachment file(s).</param>
        public void AddAttachment(string attachmentFileName)
        {

            if (string.IsNullOrEmpty(attachmentFileName))
            {
                throw new ArgumentNullException(nameof(attachmentFileName));
            }

            if (!File.Exists(attachmentFileName))
            {
                throw new FileNotFoundException("File not found", attachmentFileName);
            }

            _log.Verbose("Adding binary attachment {FileName} to package.", attachmentFileName);

            using (var fs = new FileStream(attachmentFileName, FileMode.Open))
            {
                // A single Read may return fewer bytes than asked for, and the return value is not
                // checked, so any unread tail of the buffer stays zero.
                var buffer = new byte[fs.Length];
                fs.Position = 0;
                fs.Read(buffer, 0, buffer.Length);
                this.AddAttachment(attachmentFileName, buffer);
            }

            // The source file is deleted only after a successful add. If the add throws, the file
            // is left in place.
            File.Delete(attachmentFileName);
        }

        /// <summary>
        /// Adds the jurisdictional binary attachments contained in a zip archive byte buffer to the package.
        /// </summary>
        /// <param name="attachmentFileName">The filename of the attachment file.</param>
        /// <param name="attachmentZip">A zip archive byte buffer containing attachment file(s).</param>
        public void AddAttachment(string attachmentFileName, byte[] attachmentZip)
        {
            if (string.IsNullOrEmpty(attachmentFileName))
            {
                throw new ArgumentNullException(nameof(attachmentFileName));
            }

            // A null buffer throws NullReferenceException here, not ArgumentNullException.
            // attachmentFileName is only validated; entry names come from the zip contents.
            if (attachmentZip.Length == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(attachmentZip));
            }
            using (var ms = new MemoryStream(attachmentZip))
            {
                var extractor = new ZipArchiveExtractor(ms);
                var fileList = extractor.ArchiveEntryFileNames;
                if (fileList.Count >= 1)
                {
                    foreach (var fileName in fileList)
                    {
                        var fileBytes = extractor.GetFileBytes(fileName);
                        // Each entry keeps its name from the inner zip, so a name that repeats
                        // across calls is added to the builder twice.
                        var pathInPkg = $"{SubmissionPackagePaths.attachment}/{fileName}";
                        this.zipArchiveBuilder.Add(pathInPkg, fileBytes);
                    }
                }
            }

            _log.Verbose("Binary Attachment added successfully.");
        }

        /// <summary>
        /// Adds a Jurisdictional Binary Attachment to the package as an IBinaryAttachment object (contains Xml data).
        /// </summary>
        /// <param name="attachment">The iBinaryAttachment or container to be zipped</param>
        public void AddAttachment(IBinaryAttachment attachment)
        {
            _log.Verbose("Adding Federal Binary Attachment to package.");

            // The attachment is recorded before the size check, so an oversized one appears in
            // Attachments even though it is silently left out of the archive.
            this.attachments.Add(attachment);

            // Set up path in zip such as  "attachment/Attachment.pdf"
            using (var ms = new MemoryStream(attachment.Data))
            {
                // The limit is 62,914,559 bytes, one byte under 60 MiB (62,914,560), so a file of
                // exactly 60 MiB is skipped.
                if (ms.Length <= PackagerConstants.MaxAllowedAttachmentSize)
                {
                    this.zipArchiveBuilder.Add(SubmissionPackagePaths.attachment + "/" + attachment.DocumentName, ms);
                }
            }
            _log.Verbose("Binary Attachment added successfully.");
        }

        /// <summary>
        /// Add a Federal Binary Attachment to the package with potential transformations.
        /// </summary>
        /// <param name="attachmentFileName">Filename containing attachment data</param>
        public void AddFederalAttachment(string attachmentFileName)
        {

            if (string.IsNullOrEmpty(attachmentFileName))
            {
                throw new ArgumentNullException(nameof(attachmentFileName));
            }

            if (!File.Exists(attachmentFileName))
            {
                throw new FileNotFoundException("File not found", attachmentFileName);
            }

            _log.Verbose("Adding Federal Binary Attachment to package.");

            using (var fs = new FileStream(attachmentFileName, FileMode.Open))
            {
                var buffer = new byte[fs.Length];
                fs.Position = 0;
                fs.Read(buffer, 0, buffer.Length);
                this.AddFederalAttachment(attachmentFileName, buffer);
            }

            File.Delete(attachmentFileName);

        }

        /// <summary>
        /// Adds a Federal Binary Attachment to the package with given XML.
        /// </summary>
        /// <param name="attachmentFileName">the filename of the attachment file</param>
        /// <param name="attachmentZip">A zip archive byte buffer containing attachment file(s)</param>
        public void AddFederalAttachment(string attachmentFileName, byte[] attachmentZip)
        {

            if (string.IsNullOrEmpty(attachmentFileName))
            {
                throw new ArgumentNullException(nameof(attachmentFileName));
            }

            if (attachmentZip.Length == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(attachmentZip), "Attachment container cannot be empty!");
            }

            using (var ms = new MemoryStream(attachmentZip))
            {
                var extractor = new ZipArchiveExtractor(ms);
                var fileList = extractor.ArchiveEntryFileNames;
                if (fileList.Count >= 1)
                {
                    foreach (var fileName in fileList)
                    {
                        var fileBytes = extractor.GetFileBytes(fileName);
                        var pathInPkg = $"{SubmissionPackagePaths.irs}/{SubmissionPackagePaths.attachment}/{fileName}";
                        this.zipArchiveBuilder.Add(pathInPkg, fileBytes);
                    }
                }
            }

            _log.Verbose("Federal Binary Attachment added successfully.");
        }

        /// <summary>
        /// Add a Federal Binary Attachment to the package with potential transformations.
        /// </summary>
        /// <param name="attachment">A IBinaryAttachment object containing attachment as Xml DOM + filename</param>
        public void AddFederalAttachment(IBinaryAttachment attachment)
        {
            _log.Verbose("Adding Federal Binary Attachment as IBinaryAttachment to package.");
            // The attachment is recorded even when the size check below leaves it out of the
            // archive.
            this.irsAttachments.Add(attachment);

            // Set up path in zip such as "irs/attachment/Attachment.pdf"...
            using (var ms = new MemoryStream(attachment.Data))
            {
                var path = SubmissionPackagePaths.irs + "/" + SubmissionPackagePaths.attachment; // path starts with irs/attachment

                if (ms.Length <= PackagerConstants.MaxAllowedAttachmentSize)
                {
                    this.zipArchiveBuilder.Add(path + "/" + attachment.DocumentName, ms);
                }
            }
            _log.Verbose("Binary Attachment added successfully.");
        }

        /// <summary>
        /// Finalize the submission package with default assumptions.
        /// </summary>
        public void Build()
        {
            _log.Verbose("Finalizing and building package.");

            // The default output name is "{SubmissionID}.zip", written to the current working
            // directory. An id is set only by the AddEfile overloads.
            if (string.IsNullOrEmpty(this.SubmissionID))
            {
                throw new InvalidOperationException("SubmissionID must be set");
            }

            this.Build(this.SubmissionID + ".zip");
        }

        /// <summary>
        /// Finalize the submission package.
        /// </summary>
        /// <param name="submissionPackageFileName">The output file name.</param>
        public void Build(string submissionPackageFileName)
        {
            if (string.IsNullOrEmpty(submissionPackageFileName))
            {
                throw new ArgumentNullException(nameof(submissionPackageFileName));
            }

            // Create a build file in the current working directory
            File.WriteAllBytes(submissionPackageFileName, this.zipArchiveBuilder.ToBytes());

            _log.Verbose("Package built successfully.");
        }

        public byte[] ToByteArray()
        {
            // The check uses the builder's reported byte count before serialising, so the archive
            // is not built when it would exceed the cap.
            if (this.zipArchiveBuilder.ByteCount() > maxSubmissionPackageSizeByteCount)
            {
                throw new InvalidOperationException("submission package byte size exceeded");
            }
            return this.zipArchiveBuilder.ToBytes();
        }

        /// <summary>
        /// Gets an E-File path within the submission package depending upon the <see paramref="path"/> specified.
        /// </summary>
        private static string GetEfileSubmissionPackagePath(SubmissionPackagePaths path, string submissionId)
        {
            // Only the xml and irs values name an e-file location; any other value throws. An irs
            // e-file is placed at "irs/xml/{id}.xml".
            switch (path)
            {
                case SubmissionPackagePaths.xml:
                case SubmissionPackagePaths.irs:
                    if (string.IsNullOrEmpty(submissionId))
                    {
                        submissionId = "submission";
                    }

                    var srcPath = $"{SubmissionPackagePaths.xml}/{submissionId}.xml";

                    if (path == SubmissionPackagePaths.irs)
                    {
                        srcPath = $"{SubmissionPackagePaths.irs}/{SubmissionPackagePaths.xml}/{submissionId}.xml";
                    }
                    return srcPath;
                default:
                    throw new ArgumentOutOfRangeException(nameof(path), "Not a valid EFile path");
            }
        }

        /// <summary>
        /// Sets the E-File to be used.
        /// </summary>
        protected void SetEfile(SubmissionPackagePaths path, IEfile efile)
        {
            // The id is overwritten on every call, so after adding both e-files, Build() uses the
            // id of the last one added.
            this.submissionId = efile.SubmissionId;

            switch (path)
            {
                case SubmissionPackagePaths.xml:
                    this.efile = efile;
                    break;
                case SubmissionPackagePaths.irs:
                    this.irsEfile = efile;
                    break;
                // Values other than xml and irs update only the submission id.
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets an manifest path within the submission package depending upon the <see paramref="path"/> specified.
        /// </summary>
        protected string GetManifestPath(SubmissionPackagePaths path)
        {
            switch (path)
            {
                case SubmissionPackagePaths.manifest:
                    return $"{SubmissionPackagePaths.manifest}{PackagerConstants.ManifestFileName}";
                case SubmissionPackagePaths.irs:
                    return $"{SubmissionPackagePaths.irs}/{SubmissionPackagePaths.manifest}{PackagerConstants.ManifestFileName}";
                // Values other than manifest and irs fall back to the top-level
                // "manifest/manifest.xml".
                default:
                    return $"{SubmissionPackagePaths.manifest}{PackagerConstants.ManifestFileName}";
            }
        }

        private void AddEfile(SubmissionPackagePaths path, string efileSubmissionId, string styleSheetUri, Stream stream)
        {
            var xml = new XmlDocument();
            stream.Position = 0;
            xml.Load(stream);
            // If the stylesheet file is missing, the transform is silently skipped and the
            // untransformed XML is archived.
            if (!string.IsNullOrEmpty(styleSheetUri) && File.Exists(styleSheetUri))
            {

                _log.Verbose("Transforming efile");
                XmlTransformer.DoTransformXml(ref xml, styleSheetUri, new XsltArgumentList(), new XsltSettings());
                _log.Verbose("Transforming completed.");
            }

            // This stream is deliberately not disposed: the builder keeps it after the writer's
            // using block ends. Saving through the writer makes sure the XML is written without a
            // BOM.
            var msEfile = new MemoryStream();
            using (var sw = new StreamWriter(msEfile, new UTF8Encoding(false)))
            {
                xml.Save(sw);
                this.zipArchiveBuilder.Add(GetEfileSubmissionPackagePath(path, efileSubmissionId), msEfile);
            }
            _log.Verbose("Efile successfully added to package.");
        }

        private void AddManifest(SubmissionPackagePaths path, Stream manifest, string styleSheetUri, bool applyTWOCANonResHack=false)
        {
            manifest.Position = 0;
            this.submissionManifest.Load(manifest);

            AddEfileNamespacePrefixToManifest(ref this.submissionManifest);

            if (!string.IsNullOrEmpty(styleSheetUri) && File.Exists(styleSheetUri))
            {
                _log.Verbose("Transforming manifest.");
                XmlTransformer.DoTransformXml(ref this.submissionManifest, styleSheetUri, new XsltArgumentList(), new XsltSettings());
                _log.Verbose("Manifest transformed successfully.");
            }

            if (applyTWOCANonResHack)
            {
                // GetElementsByTagName matches by qualified name, so a prefixed SubmissionType
                // element would not be found. Only the first match is changed.
                var submissionTypeElements = this.submissionManifest.DocumentElement.GetElementsByTagName("SubmissionType");
                if (submissionTypeElements != null && submissionTypeElements.Count > 0)
                {
                    submissionTypeElements[0].InnerText = "540NR";
                }
            }

            var msManifest = new MemoryStream();
            using (var sw = new StreamWriter(msManifest, new UTF8Encoding(false)))
            {
                this.submissionManifest.Save(sw);

                _log.Verbose("Adding manifest to package.");
                var archivePath = GetManifestPath(path);
                this.zipArchiveBuilder.Add(archivePath, msManifest);
                _log.Verbose("Manifest successfully added to package.");
            }
        }
        #endregion
    }

    public static class PackagerConstants
    {
        /// <summary>
        /// This is one byte under 60 MiB (62,914,560); attachments larger than this are skipped
        /// without an exception.
        /// </summary>
        public const long MaxAllowedAttachmentSize = 62914559;
        /// <summary>
        /// The leading slash matters: entry paths are built as "manifest" + "/manifest.xml" with no
        /// separator of their own.
        /// </summary>
        public static readonly string ManifestFileName = "/manifest.xml";
    }
}
