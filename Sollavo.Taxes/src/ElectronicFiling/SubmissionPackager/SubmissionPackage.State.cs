namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    using System.Xml;
    using System.Xml.Xsl;
    using ZipArchiver;
    using Attributes;

    /// <summary>
    /// A State Submission Package.
    /// </summary>
    [SubmissionPackagePlugin("State.Submission.dll")]
    public class StateSubmissionPackage : DefaultSubmissionPackage, ISubmissionPackage
    {
        /// <summary>
        /// This calls the base parameterless constructor, so a new ZipArchiveBuilder is created.
        /// </summary>
        public StateSubmissionPackage()
        {
        }

        // DI Constructor
        public StateSubmissionPackage(IZipArchiveBuilder zipArchiveBuilder) : base(zipArchiveBuilder)
        {
        }
        #region Properties

        /// <summary>
        /// The packager type.
        /// </summary>
        public new string SubmissionPackageTypeKey => "State.Submission.dll" ;

        /// <summary>
        /// The jurisdiction submission ID.
        /// </summary>
        public new string SubmissionID => this.submissionId ;

        /// <summary>
        /// The submission manifest.
        /// </summary>
        public new XmlDocument SubmissionManifest => this.submissionManifest ;

        /// <summary>
        /// The Xml tranform to apply to the submission manifest.
        /// </summary>
        public new XslCompiledTransform SubmissionManifestTransform => this.submissionManifestTransform ;

        /// <summary>
        /// The E-File.
        /// </summary>
        public new IEfile Efile => this.efile ;
        
        /// <summary>
        /// The Federal E-File.
        /// </summary>
        public new IEfile IrsEfile => this.irsEfile ;

        /// <summary>
        /// The jurisdiction binary attachments.
        /// </summary>
        public new IBinaryAttachmentCollection Attachments => this.attachments ;

        /// <summary>
        /// The Federal binary attachments.
        /// </summary>
        public new IBinaryAttachmentCollection IrsAttachments => this.irsAttachments ;

        #endregion

    }
}
