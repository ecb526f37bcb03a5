using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Sollavo.Taxes.BclExtensions;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// Runs an XSLT over an XmlDocument and replaces the document's content with the result.
    /// </summary>
    public static class XmlTransformer
    {
        /// <summary>
        /// Transforms an XML document using the specified XSLT transform
        /// The resulting transformed XML is written back into the XML document
        /// passed as a parameter.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="xsltFileName"></param>
        /// <returns></returns>
        public static void DoTransformXml(ref XmlDocument xml, string xsltFileName, XsltArgumentList xsltArgs, XsltSettings xsltSettings)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml", "XmlDocument cannot be null");
            }

            if (string.IsNullOrEmpty(xsltFileName))
            {
                throw new ArgumentNullException("xsltFileName");
            }

            if (!File.Exists(xsltFileName))
            {
                throw new FileNotFoundException("XSL Transformation File not found: " + xsltFileName);
            }

            XslCompiledTransform transform = new XslCompiledTransform();
            // The style sheet is compiled on every call; passing a null resolver means no external
            // resources are resolved during loading.
            transform.Load(xsltFileName, xsltSettings, null);

            var outputStream = new MemoryStream();

            transform.Transform(new XmlNodeReader(xml), xsltArgs, outputStream);

            // Rewinds the stream so the load reads the output from its start, not from the end.
            outputStream.Position = 0;

            // Load replaces the whole document, so the result must be well-formed XML with a
            // single root, or an XmlException is thrown.
            xml.Load(outputStream);
        }
    }
}
