using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    ///     Sollavo taxes submission manifest builder
    /// </summary>
    public class SubmissionManifestBuilder
    {
        /// <summary>
        /// The agency map
        /// </summary>
        private Dictionary<string, Type> agencyMap = new Dictionary<string, Type>
                                                         {
                                                             {"US", typeof (IRSSubmissionManifest)},
                                                             {"Default", typeof (StateSubmissionManifest)},
                                                             {"CA", typeof (Proxy.CAIndividual.CASubmissionManifestType)},
                                                             {"CABUS", typeof (Proxy.CABusiness.CASubmissionManifestType)}
                                                         };

        /// <summary>
        /// Submissions the manifest builder.
        /// </summary>
        /// <param name="agencyMap">The agency map.</param>
        public SubmissionManifestBuilder(IDictionary<string, Type> agencyMap)
        {
            // Entries from the caller are merged over the built-in map, so a caller can replace
            // "US", "CA", "CABUS" or "Default" as well as add new agency ids; the default map is
            // kept for any key the caller leaves out.
            foreach (var element in agencyMap)
            {
                this.agencyMap[element.Key] = element.Value;
            }
        }

        /// <summary>
        /// Submissions the manifest builder.
        /// </summary>
        public SubmissionManifestBuilder()
        {
        }

        #region Public

        /// <summary>
        /// Removes the elements from manifest.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <param name="nodes">The nodes.</param>
        public static void RemoveElementsFromManifest(XmlDocument manifest, string[] nodes)
        {
            // Each name is looked up in the efile namespace only, and only its first match
            // anywhere in the document is removed; names with no match are skipped without error.
            foreach (string suppressNode in nodes)
            {
                XmlNode nodeToSuppress = GetNode(manifest, suppressNode);

                if (nodeToSuppress != null)
                {
                    XmlNode parentNode = nodeToSuppress.ParentNode;
                    // The document element has the document as parent, so a suppressed root is
                    // removed as well; only nodes without a parent are left alone.
                    if (parentNode != null)
                    {
                        parentNode.RemoveChild(nodeToSuppress);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the submission manifest.
        /// </summary>
        /// <param name="agencyId">The agency id.</param>
        /// <param name="submissionData">The submission data.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// agencyId
        /// or
        /// submissionData
        /// </exception>
        public Stream BuildSubmissionManifest(string agencyId, object submissionData)
        {
            // The agency id is checked first because it also selects the manifest type; an unknown
            // id falls back to the "Default" entry rather than failing.
            if (string.IsNullOrEmpty(agencyId))
            {
                throw new ArgumentNullException("agencyId");
            }

            if (submissionData == null)
            {
                throw new ArgumentNullException("submissionData");
            }

            // The manifest type must have a public parameterless constructor, since it is created
            // through reflection.
            object manifest = Activator.CreateInstance(this.GetManifestType(agencyId));

            FillManifestFromSource(submissionData, agencyId, ref manifest);

            // The serializer is built for the same mapped type that was instantiated, so the map
            // must not change between the two lookups.
            var manifestSerializer = new XmlSerializer(this.GetManifestType(agencyId));

            var memoryStream = new MemoryStream();
            // The UTF-8 encoding is created without a byte order mark, so the serialized manifest
            // starts directly with the XML declaration.
            XmlWriter xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
            manifestSerializer.Serialize(xmlTextWriter, manifest);

            Serilog.Log.Logger.Verbose("Returning the manifest");
            // The stream is returned positioned at its end, so callers must rewind it before
            // reading, as AddManifest does.
            return memoryStream;
        }

        #endregion

        #region Private

        /// <summary>
        /// Fills the manifest from source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="agencyId">The agency id.</param>
        /// <param name="manifest">The manifest.</param>
        private static void FillManifestFromSource(object source, string agencyId, ref object manifest)
        {
            // Properties are matched by name ignoring case, so a source with two properties
            // differing only in case makes SingleOrDefault throw.
            PropertyInfo[] sourceProperties = source.GetType().GetProperties();
            PropertyInfo[] destinationProperties = manifest.GetType().GetProperties();
            foreach (PropertyInfo destinationProperty in destinationProperties)
            {
                string specifiedName;

                PropertyInfo sourceProperty = sourceProperties.SingleOrDefault(
                    p => p.Name.Equals(destinationProperty.Name, StringComparison.OrdinalIgnoreCase));

                // can have conflicts in CA if nodes are common in business and individual 
                // condition the below for mandatory nodes in CA business manifest
                if (sourceProperty == null && agencyId.Equals("CABUS", StringComparison.OrdinalIgnoreCase))
                {
                    // get node from individual with 'CABusiness' Prefix to match source
                    sourceProperty = sourceProperties.SingleOrDefault(
                        p => p.Name.Equals("CABusiness" + destinationProperty.Name, StringComparison.OrdinalIgnoreCase));
                }

                if (sourceProperty == null)
                {
                    continue;
                }

                object value = sourceProperty.GetValue(source, null);
                // Null source values are skipped, so the manifest keeps its default for that
                // member and its Specified flag stays false.
                if (value == null)
                {
                    continue;
                }

                // Enums are converted by name between the two enum types, so a source member whose
                // name is missing from the target enum makes Enum.Parse throw.
                if (sourceProperty.PropertyType.IsEnum && destinationProperty.PropertyType.IsEnum)
                {
                    destinationProperty.SetValue(manifest, Enum.Parse(destinationProperty.PropertyType, value.ToString()));
                }
                else
                {
                    destinationProperty.SetValue(manifest, value, null);
                }

                // XmlSerializer writes an optional value member only when its matching
                // "<Name>Specified" flag is true, so the flag is set for each member that receives
                // a value.
                specifiedName = string.Format("{0}Specified", destinationProperty.Name);

                PropertyInfo specifiedProperty = destinationProperties.SingleOrDefault(
                    p => p.Name.Equals(specifiedName, StringComparison.InvariantCultureIgnoreCase));
                if (specifiedProperty != null)
                {
                    specifiedProperty.SetValue(manifest, true, null);
                }
            }
        }

        /// <summary>
        /// Gets the type of the manifest.
        /// </summary>
        /// <param name="agencyId">The agency id passes "US" for United States for else NOT US</param>
        /// <returns></returns>
        private Type GetManifestType(string agencyId)
        {
            Serilog.Log.Logger.Debug("Manifest AgencyId is {AgencyId}", agencyId);
            // Types not listed in the map, including "NY", use the "Default" state manifest type.
            return this.agencyMap.ContainsKey(agencyId) ? this.agencyMap[agencyId] : this.agencyMap["Default"];
        }

        /// <summary>
        /// Gets the namespace manager.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static XmlNamespaceManager GetNamespaceManager(XmlDocument document)
        {
            var nameSpaceManager = new XmlNamespaceManager(document.NameTable);

            nameSpaceManager.AddNamespace("efile", "http://www.irs.gov/efile");

            return nameSpaceManager;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static XmlNode GetNode(XmlDocument manifest, string name)
        {
            XmlNamespaceManager namespaceManager = GetNamespaceManager(manifest);
            // The XPath searches the whole document for an element in the efile namespace;
            // elements outside that namespace are never matched.
            return manifest.SelectSingleNode(string.Format("//efile:{0}", name), namespaceManager);
        }
        #endregion
    }
}
