using System.Diagnostics.Contracts;
using Sollavo.Taxes.ElectronicFiling.Proxy;
using System.IO;
using System.Xml;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Helper class for getting the submission type from an Efile
    /// </summary>
    public class SubmissionManifestEfileTypeHelper
    {
        private const string EfileSubmissionTypeNodeTagName = "ReturnTypeCd";

        /// <summary>
        /// Gets the type of the submission from a given Efile.
        /// </summary>
        /// <param name="efileFileName">Name of the efile file.</param>
        /// <returns>The submission type</returns>
        public static IRSSubmissionManifestFederalSubmissionTypeCd GetSubmissionTypeFromEfile(string efileFileName)
        {
            return GetSubmissionTypeFromEfile(efileFileName, EfileSubmissionTypeNodeTagName);
        }

        /// <summary>
        /// Gets the type of the submission from a given Efile.
        /// </summary>
        /// <param name="efileFileName">The efile file name</param>
        /// <param name="submissionTypeNodeName">The submission type node name.</param>
        /// <returns>The submission type</returns>
        public static IRSSubmissionManifestFederalSubmissionTypeCd GetSubmissionTypeFromEfile(
            string efileFileName,
            string submissionTypeNodeName)
        {
            // A null or empty node name falls back to "ReturnTypeCd".
            if (string.IsNullOrEmpty(submissionTypeNodeName))
            {
                submissionTypeNodeName = EfileSubmissionTypeNodeTagName;
            }

            var submitionType = IRSSubmissionManifestFederalSubmissionTypeCd.Unknown;

            // A missing file or a missing or empty node yields Unknown instead of throwing.
            if (File.Exists(efileFileName))
            {
                string returnTypeValue = GetReturnTypeNodeValueAsString(
                    efileFileName, submissionTypeNodeName);

                if (!string.IsNullOrEmpty(returnTypeValue))
                {
                    submitionType = EfileSubmissionType.GetIrsSubmissionType(returnTypeValue);
                }
            }

            return submitionType;
        }

        /// <summary>
        /// Gets the value of the return type node from an Efile as a String.
        /// </summary>
        /// <param name="efileFileName">The efile file name.</param>
        /// <param name="nodeName">The type of the return.</param>
        /// <returns>String representation of the return type</returns>
        private static string GetReturnTypeNodeValueAsString(
            string efileFileName,
            string nodeName)
        {
            string returnType = null;

            using (var fs = new FileStream(efileFileName, FileMode.Open))
            {
                // Setting the resolver to null stops external DTDs and entities from being fetched
                // while reading.
                using (XmlReader xr = new XmlTextReader(fs) { XmlResolver = null })
                {
                    // Only the first element with the given name, in document order, is read.
                    if (xr.ReadToDescendant(nodeName))
                    {
                        returnType = xr.ReadElementContentAsString();
                    }
                }
            }

            return returnType;
        }
    }
}
