using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Properties;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// Finds per-agency XSLT files by name, using the lists of files found in the transforms
    /// directory.
    /// </summary>
    public class XmlTransformerHelper : IXmlTransformerHelper
    {
        private string transformsDir;

        /// <summary>
        /// The setting is concatenated, not combined, so it must begin with a separator.
        /// </summary>
        public XmlTransformerHelper()
            : this(Path.GetDirectoryName(typeof(XmlTransformerHelper).Assembly.Location) + Settings.Default.SchemaDir)
        {
        }

        /// <summary>
        /// Constructor that loads the available transforms from the given directory
        /// </summary>
        /// <param name="transformsDir"></param>
        public XmlTransformerHelper(string transformsDir)
        {
            if (string.IsNullOrEmpty(transformsDir))
            {
                throw new ArgumentNullException("transformsDir", "path to transform file directory cannot be empty");
            }

            this.transformsDir = transformsDir;
            // The lists are created before loading so that a missing directory leaves them empty
            // instead of null.
            ManifestTransformationFilesList = new List<string>();
            EfileTransformationFilesList = new List<string>();

            LoadTransformationFiles(transformsDir);
        }

        /// <summary>
        /// This suffix both builds the expected file name and filters the directory scan.
        /// </summary>
        private string submissionManifestTransformFileNameExt = ".Submission.Manifest.xslt";


        public string ManifestTransformFilenamePattern
        {
            get
            {
                return submissionManifestTransformFileNameExt;
            }
            // Changing either pattern does not rescan; the lists keep the old matches until
            // RebuildTransformFileList is called.
            set
            {
                submissionManifestTransformFileNameExt = value;
            }
        }

        private string submissionEfileTransformFileNameExt = ".Submission.Efile.xslt";

        public string EfileTransformFilenamePattern
        {
            get
            {
                return submissionEfileTransformFileNameExt;
            }
            set
            {
                submissionEfileTransformFileNameExt = value;
            }
        }

        /// <summary>
        /// Gets the list of manifest transformation files used for manifest packages. 
        /// </summary>
        public List<string> ManifestTransformationFilesList { get; private set; }

        /// <summary>
        /// Gets the list of transformation files used for efile packages.
        /// </summary>
        public List<string> EfileTransformationFilesList { get; private set; }


        /// <summary>
        /// Reuses the same list objects, so existing references see the new contents.
        /// </summary>
        public void RebuildTransformFileList(string transformsDir)
        {
            this.transformsDir = transformsDir;

            ManifestTransformationFilesList.Clear();
            EfileTransformationFilesList.Clear();

            LoadTransformationFiles(transformsDir);
        }


        /// <summary>
        /// Given the AgencyID, Package type and ReturnKind, builds the path of the
        /// XSLT transformation file in the transforms directory.
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="longPackageName"></param>
        /// <param name="agencyReturnKind"></param>
        /// <returns></returns>
        public string GetManifestTransformFileName(string agencyId, string longPackageName, string agencyReturnKind)
        {
            PackageClassification classification = GetPackageClassType(longPackageName);
            // example: CA.Individual.Resident.Submission.Manifest.xslt
            string xFormFileName = agencyId + "." + classification + "." + agencyReturnKind + this.submissionManifestTransformFileNameExt;
            return Path.Combine(this.transformsDir, xFormFileName);
        }

        /// <summary>
        /// Determines if the specified xslt exists (case insensitive).
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="longPackageName"></param>
        /// <param name="agencyReturnKind"></param>
        /// <returns></returns>
        public bool DoesManifestTransformExist(string agencyId, string longPackageName, string agencyReturnKind)
        {
            bool transformExists = false;
            var targetFileName = GetManifestTransformFileName(agencyId, longPackageName, agencyReturnKind);

            if (this.ManifestTransformationFilesList != null && this.ManifestTransformationFilesList.Count >= 1)
            {
                // The full built path must equal a listed path, so the directory given must be
                // spelled the same way as when it was scanned; only letter case is ignored.
                transformExists = this.ManifestTransformationFilesList.Any(transformFile => transformFile.Equals(targetFileName, StringComparison.CurrentCultureIgnoreCase));
            }

            return transformExists;
        }

        /// <summary>
        /// Given the AgencyID, Package type and ReturnKind, builds the path of the
        /// XSLT transformation file in the transforms directory.
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="longPackageName"></param>
        /// <param name="agencyReturnKind"></param>
        /// <returns></returns>
        public string GetEfileTransformFileName(string agencyId, string longPackageName, string agencyReturnKind)
        {
            PackageClassification classification = GetPackageClassType(longPackageName);
            // example: CA.Individual.Resident.Submission.Efile.xslt
            string xFormFileName = agencyId + "." + classification + "." + agencyReturnKind + this.submissionEfileTransformFileNameExt;
            return Path.Combine(this.transformsDir, xFormFileName);
        }

        /// <summary>
        /// Determines if the specified xslt exists (case insensitive).
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="longPackageName"></param>
        /// <param name="agencyReturnKind"></param>
        /// <returns></returns>
        public bool DoesEfileTransformExist(string agencyId, string longPackageName, string agencyReturnKind)
        {
            bool transformExists = false;
            var targetFileName = GetEfileTransformFileName(agencyId, longPackageName, agencyReturnKind);

            if (this.EfileTransformationFilesList != null && this.EfileTransformationFilesList.Count >= 1)
            {
                transformExists = this.EfileTransformationFilesList.Any(transformFile => transformFile.Equals(targetFileName, StringComparison.CurrentCultureIgnoreCase));
            }

            return transformExists;
        }


        /// <summary>
        /// Loads a list of available xslt transforms from 
        /// the specified directory. 
        /// </summary>
        /// <param name="transformsPath"></param>
        private void LoadTransformationFiles(string transformsPath)
        {
            if(!Directory.Exists(transformsPath))
            {
                // A missing directory leaves both lists empty, without throwing.
                return;
            }

            // GetFiles returns full paths prefixed by the given directory, which is the form the
            // Does...Exist checks compare against.
            foreach (var transformFile in Directory.GetFiles(transformsPath, "*" + submissionManifestTransformFileNameExt))
            {
                ManifestTransformationFilesList.Add(transformFile);
            }

            foreach (var transformFile in Directory.GetFiles(transformsPath, "*" + submissionEfileTransformFileNameExt))
            {
                EfileTransformationFilesList.Add(transformFile);
            }
        }


        private static PackageClassification GetPackageClassType(string longPackageName)
        {
            // Package.Parse resolves the long name by name; its handling of unknown names decides
            // the result here.
            return Package.Parse(longPackageName, Package.NameLookupBy.Name).Classification;
        }
    }
}
