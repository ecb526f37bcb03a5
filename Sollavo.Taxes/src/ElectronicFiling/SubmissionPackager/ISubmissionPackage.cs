/*
 * A packager contract: overloads add efile XML and manifests under a SubmissionPackagePaths slot,
 * attachments are added one at a time, the properties read back what was gathered, and Build or
 * ToByteArray produces the result. SubmissionPackageHost wraps one implementation and forwards
 * every member to it unchanged. SubmissionPackageHostProvider creates plug-in implementations with
 * Activator.CreateInstance, so each needs a public parameterless constructor and
 * SubmissionPackagePluginAttribute.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Xsl;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// Provides interface methods that all Electronic filing packagers 
    /// should implement.
    /// </summary>
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [Guid("63C1E117-1A88-4996-AA5C-F1E31E3D2E85"), ComVisible(true)]
    public interface ISubmissionPackage
    {
        #region Properties
        /// <summary>
        /// ***required***
        /// The SubmissionPackageTypeKey is defined in a local 
        /// or remote submission package plugin assembly. It defines the
        /// state/local jurisdiction require rules and transformations for
        /// those plugins. The SubmissionPackageTypeKey uses the same key 
        /// designated by IRS. See the ELF documentation for a complete list.
        /// </summary>
        string SubmissionPackageTypeKey { get; }

        string SubmissionID { get; }

        XmlDocument SubmissionManifest { get; }

        IEfile Efile { get; }

        IEfile IrsEfile { get; }

        IBinaryAttachmentCollection Attachments { get; }

        IBinaryAttachmentCollection IrsAttachments { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The overloads differ by source (a file path with an id, an IEfile, an ITwEfile, or raw
        /// bytes with an id) and by an optional transform, given as a stylesheet URI or a compiled
        /// XslCompiledTransform. The IEfile group has no XslCompiledTransform overload.
        /// </summary>
        void AddEfile(SubmissionPackagePaths path, string efileFileNamePath, string submissionId);

        void AddEfile(SubmissionPackagePaths path, IEfile efile);

        void AddEfile(SubmissionPackagePaths path, IEfile efile, string styleSheetUri);

        void AddEfile(SubmissionPackagePaths path, string submissionId, Byte[] efile);

        void AddEfile(SubmissionPackagePaths path, string submissionId, Byte[] efile, string styleSheetUri);

        void AddEfile(SubmissionPackagePaths path, string submissionId, Byte[] efile, XslCompiledTransform transform);

        void AddEfile(SubmissionPackagePaths path, ITwEfile efile);

        void AddEfile(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri);

        void AddEfile(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform);




        /// <summary>
        /// Byte and ITwEfile manifests accept either a URI or a compiled transform, while IEfile
        /// manifests accept only a URI.
        /// </summary>
        void AddManifest(SubmissionPackagePaths path, byte[] manifest);

        void AddManifest(SubmissionPackagePaths path, byte[] manifest, string styleSheetUri);

        void AddManifest(SubmissionPackagePaths path, byte[] manifest, XslCompiledTransform transform);
        
        void AddManifest(SubmissionPackagePaths path, IEfile efile);

        /// <summary>
        /// C# takes default arguments from the declared type of the reference, so a call through
        /// this interface gets false unless the caller passes a value.
        /// </summary>
        void AddManifest(SubmissionPackagePaths path, IEfile efile, string styleSheetUri, bool applyTWOCANonResHack = false);

        void AddManifest(SubmissionPackagePaths path, ITwEfile efile);

        void AddManifest(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri);

        void AddManifest(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform);


        /// <summary>
        /// Each shape here has an AddFederalAttachment counterpart with the same parameters.
        /// </summary>
        void AddAttachment(String attachmentFileName);
        
        void AddAttachment(String attachmentFileName, Byte[] attachmentZip);
        
        void AddAttachment(IBinaryAttachment attachment);

        void AddFederalAttachment(String attachmentFileName);

        void AddFederalAttachment(String attachmentFileName, Byte[] attachmentZip);

        void AddFederalAttachment(IBinaryAttachment attachment);


        void Build();

        void Build(string submissionPackageFileName);

        Byte[] ToByteArray();

        #endregion
    }
}
