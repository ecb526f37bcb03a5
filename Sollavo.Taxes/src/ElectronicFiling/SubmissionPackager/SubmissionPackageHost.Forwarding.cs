using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using Sollavo.Taxes.BclExtensions;
using Sollavo.Taxes.ElectronicFiling.Proxy;
using Sollavo.Taxes.ElectronicFiling;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Attributes;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Properties;
using Sollavo.Taxes.ElectronicFiling.ZipArchiver;
using Serilog;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// Wraps one ISubmissionPackage and forwards every member to it unchanged, so the host adds no
    /// state or rules of its own and behaves exactly like the package it holds.
    /// </summary>
    public class SubmissionPackageHost : ISubmissionPackageHost
    {
        /// <summary>
        /// One logger shared by all hosts, tagged with this type as its source context.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<SubmissionPackageHost>();

        private ISubmissionPackage submissionPackage;

        /// <summary>
        /// The parameterless form hosts the default packager, which the provider always places
        /// first in its list.
        /// </summary>
        public SubmissionPackageHost()
            : this(new DefaultSubmissionPackage())
        {
        }

        /// <summary>
        /// The package is not null-checked here, so a null package fails only on the first
        /// forwarded call.
        /// </summary>
        public SubmissionPackageHost(ISubmissionPackage submissionPackage)
        {
            // Logs the package object itself, so the text written is whatever its ToString
            // returns.
            _log.Debug("Submission Package Type {PackageType} ", submissionPackage);

            this.submissionPackage = submissionPackage;
        }

        /// <summary>
        /// Provides an instance of the packager for the specified 
        /// jurisdiction and return type. 
        /// </summary>
        public ISubmissionPackage SubmissionPackage
        {
            // Exposes the wrapped plug-in so callers can reach members that the host does not
            // forward.
            get { return submissionPackage; }
        }


        /// <summary>
        /// ***required***
        /// The SubmissionPackageTypeKey is defined in a local 
        /// or remote submission package plugin assembly. It defines the
        /// state/local jurisdiction require rules and transformations for
        /// those plugins. The SubmissionPackageTypeKey uses the same key 
        /// designated by IRS. See the ELF documentation for a complete list.
        /// </summary>
        public string SubmissionPackageTypeKey
        {
            // Read through on each call, so the value tracks any change made inside the plug-in.
            get
            {
                //  return submission package key from plugin
                return submissionPackage.SubmissionPackageTypeKey;
            }
        }

            /// <summary>
            /// When a software producer is submitting a single return for
            /// each submission, the submission manifest is usually a 
            /// one-to-one relationship with the Submission ID.
            /// </summary>
            public string SubmissionID
        {
            // Read through on each call, not captured when the host is built.
            get
            {
                // returns submission id from plugin
                return submissionPackage.SubmissionID;
            }
        }


        public XmlDocument SubmissionManifest
        {
            get
            {
                // Returns the plug-in's own document instance, so edits made by a caller act on
                // the package's manifest.
                return submissionPackage.SubmissionManifest;
            }

        }

        public IEfile Efile
        {
            get
            {
                // The state or jurisdiction return, kept apart from the federal one below.
                return submissionPackage.Efile;
            }
        }

        public IEfile IrsEfile
        {
            get
            {
                // The federal return held by the same package, kept apart from the jurisdiction
                // efile.
                return submissionPackage.IrsEfile;
            }
        }

        public IBinaryAttachmentCollection Attachments
        {
            get
            {
                // Jurisdiction attachments; federal ones are kept separately in IrsAttachments.
                return submissionPackage.Attachments;
            }
        }

        public IBinaryAttachmentCollection IrsAttachments
        {
            get
            {
                return submissionPackage.IrsAttachments;
            }
        }



        /// <summary>
        /// Adds an Efile to the SubmissionPackage from a file at the 
        /// given path. SubmissionPackagePath indicates type of Xml file. 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efileFileNamePath"></param>
        public void AddEfile(SubmissionPackagePaths path, string efileFileNamePath, string submissionId)
        {
            // All AddEfile overloads pass straight to the plug-in, so validation and where the XML
            // lands are decided there.
            submissionPackage.AddEfile(path, efileFileNamePath, submissionId);
        }


        /// <summary>
        /// Adds the specified efile to the submission package
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, IEfile efile)
        {
            submissionPackage.AddEfile(path, efile);
        }

        /// <summary>
        /// Adds the specified efile to the submission package
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, IEfile efile, string styleSheetUri)
        {
            // The style sheet URI is handed over untouched; any loading or transforming of it
            // happens inside the plug-in.
            submissionPackage.AddEfile(path, efile, styleSheetUri);
        }

        /// <summary>
        /// Adds a byte array containing the efile as a byte array to the
        /// submission package. Optionally, the CA SubmissionId can be fed 
        /// for -INT submissions so the XML gets updated with the
        /// correct IRS submission id.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="submissionId"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile)
        {
            submissionPackage.AddEfile(path, submissionId, efile);
        }


        /// <summary>
        /// Adds a byte array containing the efile as a byte array to the
        /// submission package. Optionally, the CA SubmissionId can be fed 
        /// for -INT submissions so the XML gets updated with the
        /// correct IRS submission id.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="submissionId"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile, string styleSheetUri)
        {
            submissionPackage.AddEfile(path, submissionId, efile, styleSheetUri);
        }


        /// <summary>
        /// Adds a byte array containing the efile as a byte array to the
        /// submission package. Optionally, the CA SubmissionId can be fed 
        /// for -INT submissions so the XML gets updated with the
        /// correct IRS submission id.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="submissionId"></param>
        /// <param name="efile"></param>
        /// <param name="transform"></param>
        public void AddEfile(SubmissionPackagePaths path, string submissionId, byte[] efile, XslCompiledTransform transform)
        {
            // The caller supplies an already compiled transform, so no style sheet is loaded for
            // this call.
            submissionPackage.AddEfile(path, submissionId, efile, transform);
        }

        /// <summary>
        /// Adds the specified efile to the submission package
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile)
        {
            submissionPackage.AddEfile(path, efile);
        }

        /// <summary>
        /// Adds the specified efile to the submission package
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri)
        {
            submissionPackage.AddEfile(path, efile, styleSheetUri);
        }


        /// <summary>
        /// Adds the specified efile to the submission package
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        /// <param name="transform"></param>
        public void AddEfile(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform)
        {
            submissionPackage.AddEfile(path, efile, transform);
        }



        /// <summary>
        /// Adds an byte array, typically from a Zip file, as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="manifest"></param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest)
        {
            // All AddManifest overloads forward unchanged, so the path value is interpreted only
            // by the plug-in.
            submissionPackage.AddManifest(path, manifest);
        }


        /// <summary>
        /// Adds an byte array, typically from a Zip file, as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="manifest"></param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest, string styleSheetUri)
        {
            submissionPackage.AddManifest(path, manifest, styleSheetUri);
        }


        /// <summary>
        /// Adds an byte array, typically from a Zip file, as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="manifest"></param>
        public void AddManifest(SubmissionPackagePaths path, byte[] manifest, XslCompiledTransform transform)
        {
            submissionPackage.AddManifest(path, manifest, transform);
        }


        /// <summary>
        /// Adds the manifest XmlDocument from an IEfile object as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddManifest(SubmissionPackagePaths path, IEfile efile)
        {
            submissionPackage.AddManifest(path, efile);
        }


        /// <summary>
        /// Adds the manifest XmlDocument from an IEfile object as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddManifest(SubmissionPackagePaths path, IEfile efile, string styleSheetUri, bool applyTWOCANonResHack = false)
        {
            // The optional flag defaults to false and is passed through unchanged to the plug-in.
            submissionPackage.AddManifest(path, efile, styleSheetUri, applyTWOCANonResHack);
        }

        /// <summary>
        /// Adds the manifest XmlDocument from an ITwEfile object as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile)
        {
            submissionPackage.AddManifest(path, efile);
        }

        /// <summary>
        /// Adds the manifest XmlDocument from an ITwEfile object as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile, string styleSheetUri)
        {
            submissionPackage.AddManifest(path, efile, styleSheetUri);
        }

        /// <summary>
        /// Adds the manifest XmlDocument from an ITwEfile object as an IRS manifest to 
        /// the specified SubmissionPackage path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="efile"></param>
        /// <param name="transform"></param>
        public void AddManifest(SubmissionPackagePaths path, ITwEfile efile, XslCompiledTransform transform)
        {
            submissionPackage.AddManifest(path, efile, transform);
        }




        /// <summary>
        /// Attachment calls are forwarded as they are; the host does no duplicate or null checks.
        /// </summary>
        public void AddAttachment(String attachmentFileName)
        {
            submissionPackage.AddAttachment(attachmentFileName);
        }


        public void AddAttachment(String attachmentFileName, Byte[] attachmentZip)
        {
            submissionPackage.AddAttachment(attachmentFileName, attachmentZip);
        }


        public void AddAttachment(IBinaryAttachment attachment)
        {
            submissionPackage.AddAttachment(attachment);
        }

        /// <summary>
        /// The federal attachment calls mirror the jurisdiction ones but go to the federal
        /// collection.
        /// </summary>
        public void AddFederalAttachment(String attachmentFileName)
        {
            submissionPackage.AddFederalAttachment(attachmentFileName);
        }


        public void AddFederalAttachment(String attachmentFileName, Byte[] attachmentZip)
        {
            submissionPackage.AddFederalAttachment(attachmentFileName, attachmentZip);
        }


        public void AddFederalAttachment(IBinaryAttachment attachment)
        {
            submissionPackage.AddFederalAttachment(attachment);
        }


        public void Build()
        {
            // Both Build forms are forwarded; when the package is written and where it goes belong
            // to the plug-in.
            submissionPackage.Build();
        }

        public void Build(string submissionPackageFileName)
        {
            submissionPackage.Build(submissionPackageFileName);
        }

        public byte[] ToByteArray()
        {
            // Returns whatever bytes the plug-in produces, with nothing added or checked.
            return submissionPackage.ToByteArray();
        }
    }
}
