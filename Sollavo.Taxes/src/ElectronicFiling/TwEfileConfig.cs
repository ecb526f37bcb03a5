using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// This class gets its name for legacy reasons
    /// </summary>
    [ComVisible(false)]
    [Guid("8E8C98A6-30E4-42E0-8005-2BF9AC8B72C5")]
    public class TwEfileConfig
    {
        /// <summary>
        /// Used to construct the base working directory
        /// </summary>
        private const string UtsBaseDirName = "\\UTS";

        /// <summary>
        /// Used to construct the base working directory
        /// </summary>
        private const string TwoDigitYear = "13";

        /// <summary>
        /// Used in constructing the path to the Xml folder.
        /// </summary>
        private const string XmlTemplateDirName = "\\XMLTemplate\\";

        /// <summary>
        /// Path to the template folder where all the template (xsl, xslt) are located.
        /// </summary>
        private const string TwdXmlTemplateDir = UtsBaseDirName + TwoDigitYear + XmlTemplateDirName;

        /// <summary>
        /// Node name of the efile configuration node
        /// </summary>
        private const string EfileConfigNodeName = "//EfileConfiguration";

        /// <summary>
        /// Node name of the efile prefix enable configuration node
        /// </summary>
        private const string EnableEfilePrefixNodeName = "EnableEfilePrefix";

        /// <summary>
        /// Format for the Efile template file names
        /// </summary>
        private const string EfileTemplateFileNameBase = "efile";

        /// <summary>
        /// File extension for the Efile template files
        /// </summary>
        private const string EfileTempalteFileTypeExt = ".xml";

        /// <summary>
        /// Indicates whether the state schema version element is to be removed from
        /// the 1040 efile xml payload.
        /// </summary>
        private const string StateSchemaVersionNodeName = "/SuppressStateSchemaVersion";

        /// <summary>
        /// xPath to the SuppressStateSchemaVersion node.
        /// </summary>
        private const string SuppressStateSchemaVersionNodeName = EfileConfigNodeName + StateSchemaVersionNodeName;

        /// <summary>
        /// The NodeSet contains both nodes to remove and nodes to add in.
        /// </summary>
        private const string SuppressNodeSetNodeName = "/SuppressNodeSet";

        /// <summary>
        /// The NodeSet contains both nodes to remove and nodes to add in.
        /// </summary>
        private const string SuppressNodeSetNode = EfileConfigNodeName + SuppressNodeSetNodeName;

        /// <summary>
        /// xPath to the SuppressManifestNodes node. For removing certain nodes from the manifest xml payload.
        /// </summary>
        private const string SuppressManifestNodesNode = SuppressNodeSetNode + "/SuppressManifestNodes";

        /// <summary>
        /// xPath to the SuppressEfileNodes node. For removing certain nodes from the efile xml payload.
        /// </summary>
        private const string SuppressEfileNodesNode = SuppressNodeSetNode + "/SuppressEfileNodes";
        /// <summary>
        /// Given the agency id, and the package type of the return,
        /// build an path to the agency-based efile template, which
        /// is stored in a particular folder; mainly:
        /// Subfolder: XMLTemplate under State Directory.
        /// </summary>
        /// <param name="agencyId">The document agency id</param>
        /// <param name="shortPackageType">the package type using short string format</param>
        /// <returns>The fully qualified path to the Efile template for the agency/package type</returns>
        public string GetEfileTemplateFileName(string agencyId, string shortPackageType)
        {
            // If agencyId is null or empty, or short package type is empty, 
            // intentionally return empty string
            if (string.IsNullOrEmpty(agencyId) || string.IsNullOrEmpty(shortPackageType))
            {
                // An empty result means no template applies; callers treat it as "do not load",
                // not as an error.
                return string.Empty;
            }

            // Package type utilities will not throw exception for invalid
            // agency id.
            //
            PackageTypeUtils packageTypeUtils = new PackageTypeUtils();

            // if Federal Agency IDm just return empty; indicates do not attempt to load
            if (packageTypeUtils.IsFederalAgency(agencyId))
            {
                // Federal agencies have no agency-based template here, so the empty result tells
                // the caller not to try loading one.
                return string.Empty;
            }

            // The empty check above already returned for an empty package type, so this guard
            // always passes here.
            string efileTemplateFileName = string.Empty;
            if (!string.IsNullOrEmpty(shortPackageType))
            {
                char packageType = packageTypeUtils.PackageCharFromPackageShortString(shortPackageType);

                // Build the efile template file name.
                // Format: "agencyid packageType efile .xml".
                string efileTemplateFile = null;

                // Original returns carry no package character in the name, e.g. agency "XX" gives
                // "XXefile.xml"; other types insert the character, e.g. "XXAefile.xml" for a type
                // whose char is 'A'.
                if (packageTypeUtils.PackageTypeFromPackageShortString(shortPackageType) == ePackageType.Original)
                {
                    efileTemplateFile = agencyId + EfileTemplateFileNameBase + EfileTempalteFileTypeExt;
                }
                else
                {
                    efileTemplateFile = agencyId + packageType + EfileTemplateFileNameBase + EfileTempalteFileTypeExt;
                }

                // Build the full path.
                efileTemplateFileName = Path.GetFullPath(TwdXmlTemplateDir + efileTemplateFile);
            }

            // The path comes from the working directory's drive root plus the fixed template
            // folder; the file is not checked for existence here.
            return efileTemplateFileName;
        }

        /// <summary>
        /// Read the efile template config file to see if the efile template file supports electronic filing render format. Older
        /// efile template files might not support this format.
        /// </summary>
        /// <param name="efileConfigFilePath">efile template file path</param>
        /// <returns>true if the efile template file supports the rendering format; false otherwise</returns>
        public bool SupportsEfilePrefix(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                // A missing path is read as supporting the prefix, unlike the other readers, which
                // throw on an empty path.
                return true; // default to true
            }

            // A path to a file that does not exist yields false here, not true, so empty and
            // missing paths give opposite answers.
            return this.GetSupportsEfilePrefix(efileConfigFilePath);
        }

        /// <summary>
        /// returns true if the node exists.
        /// </summary>
        /// <param name="efileConfigFilePath">path to the Efile Config file</param>
        /// <returns>true if the state schema version element is to be removed from the 1040 efile xml payload.</returns>
        public bool SuppressStateSchemaVersion(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                // Unlike SupportsEfilePrefix, this reader demands a path and does not check that
                // the file exists; a missing file throws from FileStream.
                throw new ArgumentNullException(nameof(efileConfigFilePath));
            }

            // XmlResolver is null so no external entities or DTDs are fetched while loading the
            // template.
            var configureFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileConfigFilePath, FileMode.Open, FileAccess.Read))
            {
                configureFile.Load(fileStream);
                // Only the node's presence counts; its value and content are ignored.
                return configureFile.SelectSingleNode(SuppressStateSchemaVersionNodeName) != null;
            }
        }

        /// <summary>
        /// returns true if any manifest nodes are to be suppressed from the manifest xml payload.
        /// </summary>
        /// <param name="efileConfigFilePath">path to the Efile Config file</param>
        /// <returns>true if any nodes ae to be suppressed from the manifest xml payload.</returns>
        public bool ShouldSuppressManifestNodes(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                throw new ArgumentNullException(nameof(efileConfigFilePath));
            }

            var shouldRemoveNodes = false;
            var configureFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileConfigFilePath, FileMode.Open, FileAccess.Read))
            {
                configureFile.Load(fileStream);
                var manifestNodesNode = configureFile.SelectSingleNode(SuppressManifestNodesNode);
                // An empty SuppressManifestNodes element counts as nothing to suppress.
                shouldRemoveNodes = (manifestNodesNode != null && manifestNodesNode.HasChildNodes);
            }

            return shouldRemoveNodes;
        }

        /// <summary>
        /// returns true if any efile nodes are to be suppressed from the efile xml payload.
        /// </summary>
        /// <param name="efileConfigFilePath">path to the Efile Config file</param>
        /// <returns>true if any nodes ae to be suppressed from the efile xml payload.</returns>
        public bool ShouldSuppressEfileNodes(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                throw new ArgumentNullException(nameof(efileConfigFilePath));
            }

            var shouldRemoveNodes = false;
            var configureFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileConfigFilePath, FileMode.Open, FileAccess.Read))
            {
                configureFile.Load(fileStream);
                var efileSuppressNodesNode = configureFile.SelectSingleNode(SuppressEfileNodesNode);
                // An empty SuppressEfileNodes element counts as nothing to suppress.
                shouldRemoveNodes = (efileSuppressNodesNode != null && efileSuppressNodesNode.HasChildNodes);
            }

            return shouldRemoveNodes;
        }

        /// <summary>
        /// get all the nodes that are to be removed.
        /// </summary>
        /// <param name="efileConfigFilePath">path to the Efile Config file</param>
        /// <returns>an array containing the manifest nodes to be removed.</returns>
        public string[] GetManifestNodesToSuppress(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                throw new ArgumentNullException(nameof(efileConfigFilePath));
            }

            // An empty array, never null, is returned when the section is absent or empty.
            string[] manifestNodesToSuppress = { };
            var configureFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileConfigFilePath, FileMode.Open, FileAccess.Read))
            {
                configureFile.Load(fileStream);
                var suppressManifestNodes = configureFile.SelectSingleNode(SuppressManifestNodesNode);
                if (suppressManifestNodes != null && suppressManifestNodes.HasChildNodes)
                {
                    var index = 0;
                    // Every child node is counted, including comments and text, so such nodes add
                    // entries with names like "#comment".
                    manifestNodesToSuppress = new string[suppressManifestNodes.ChildNodes.Count];
                    foreach (XmlNode node in suppressManifestNodes.ChildNodes)
                    {
                        // Only the child element's name is used; its attributes and content are
                        // ignored.
                        manifestNodesToSuppress[index] = node.Name;
                        index++;
                    }
                }
            }

            return manifestNodesToSuppress;
        }

        /// <summary>
        /// get all the nodes that are to be removed.
        /// </summary>
        /// <param name="efileConfigFilePath">path to the Efile Config file</param>
        /// <returns>an array containing the efile nodes to be removed.</returns>
        public string[] GetEfileNodesToSuppress(string efileConfigFilePath)
        {
            if (string.IsNullOrEmpty(efileConfigFilePath))
            {
                throw new ArgumentNullException(nameof(efileConfigFilePath));
            }

            // An empty array, never null, is returned when the section is absent or empty.
            string[] efileNodesToSuppress = { };
            var configureFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileConfigFilePath, FileMode.Open, FileAccess.Read))
            {
                configureFile.Load(fileStream);
                var suppressEfileNodes = configureFile.SelectSingleNode(SuppressEfileNodesNode);
                if (suppressEfileNodes != null && suppressEfileNodes.HasChildNodes)
                {
                    var index = 0;
                    // Every child node is counted, including comments and text, so such nodes add
                    // entries with names like "#comment".
                    efileNodesToSuppress = new string[suppressEfileNodes.ChildNodes.Count];
                    foreach (XmlNode node in suppressEfileNodes.ChildNodes)
                    {
                        efileNodesToSuppress[index] = node.Name;
                        index++;
                    }
                }
            }

            return efileNodesToSuppress;
        }

        /// <summary>
        /// Read an efile template file and determine whether the efile template file supports
        /// the electronic filing redering format; the node can be looked up by parsing for
        /// node with node name "//EfileConfiguration/EnableEfilePrefix"
        /// </summary>
        /// <param name="efileTemplateFilePath">efile template file path</param>
        /// <returns>true if it supports the rendering format; false otherwise</returns>
        private bool GetSupportsEfilePrefix(string efileTemplateFilePath)
        {
            if (string.IsNullOrEmpty(efileTemplateFilePath))
            {
                throw new ArgumentNullException(nameof(efileTemplateFilePath));
            }

            if (!File.Exists(efileTemplateFilePath))
            {
                // A missing template is read as no prefix support, not as an error.
                return false;
            }

            XmlDocument efileTemplateFile = new XmlDocument { XmlResolver = null };
            using (var fileStream = new FileStream(efileTemplateFilePath, FileMode.Open, FileAccess.Read))
            {
                efileTemplateFile.Load(fileStream);
                XmlNodeList efileConfigNodeList = efileTemplateFile.SelectNodes(EfileConfigNodeName);
                if (efileConfigNodeList != null && efileConfigNodeList.Count >= 1)
                {
                    // Any EfileConfiguration node anywhere in the document with a direct
                    // EnableEfilePrefix child is enough; the match is case-sensitive and the
                    // child's value is ignored.
                    if ((from XmlNode item in efileConfigNodeList
                         where item.HasChildNodes
                         from XmlNode node in item.ChildNodes
                         where string.Equals(node.Name, EnableEfilePrefixNodeName)
                         select node).Any())
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
