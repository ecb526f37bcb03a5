using System;
using System.IO;
using System.Linq;
using System.Printing;
using System.Xml.Linq;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// This class is a system PrintTicket replacment because the 
    /// .Net PrintTicket class makes lots of assumptions about the validity of the printer
    /// and if the driver doesn't support some functionality then it silently assume defaults
    /// rather than letting us do what needs done to the printer by the Windows printer documents.
    /// </summary>
    internal class LorreRoPdfPrintTicket
    {
        /// <summary>
        /// Print Schema namespaces that the color feature nodes must use to be recognised.
        /// </summary>
        private static readonly XNamespace PsfNamespace = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        private static readonly XNamespace XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        public LorreRoPdfPrintTicket()
        {
            CommonFeatures = new PrintTicket();
            UseTrueColor = true;
        }

        public LorreRoPdfPrintTicket(Stream printTicketDocument)
        {
            CommonFeatures = new PrintTicket(printTicketDocument);
            // Missing colour or Color counts as true colour; any other explicit colour setting
            // turns off the custom colour write.
            UseTrueColor = !CommonFeatures.OutputColor.HasValue || CommonFeatures.OutputColor.Value == OutputColor.Color;
        }
        
        public PrintTicket CommonFeatures { get; set; }
        
        public bool UseTrueColor { get; set; }

        /// <summary>
        /// Gets all PrintTicket data as a stream.
        /// </summary>
        /// <returns>Stream containing all PrintTicket data.</returns>
        internal Stream GetXmlStream()
        {
            // Rewinds to the start so the caller can read the ticket straight away.
            MemoryStream memoryStream = new MemoryStream();
            SaveTo(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        /// <summary>
        /// Save printTicket to a specified memoryStream
        /// under the serialization rule(whole stream/common area/device area).
        /// </summary>
        /// <param name="outStream">Full XML serialization of the PrintTicket</param>
        internal void SaveTo(Stream outStream)
        {
            // With true colour on, the XML is edited by hand because the library ticket would not
            // always keep the color setting the driver needs.
            if (UseTrueColor)
            {
                // save LORRERO custom ticket data;
                XElement root = XElement.Load(CommonFeatures.GetXmlStream());

                // Check if the PageOutputColor feature exists in the ticket and if so make sure it is set to 24 bit true color
                var colorNodes = root.Descendants(PsfNamespace + "Feature").Select(
                    e => new { e, nameAttr = e.Attribute("name") }).Where(
                    b => b.nameAttr != null && b.nameAttr.Value.Equals("psk:PageOutputColor")).Select(
                    b => b.e).ToList();

                // When PageOutputColor is present, every Value below it becomes 24, including
                // values under options other than Color.
                if (colorNodes.Count() > 0)
                {
                    // Found a refer to it and make the value 24
                    foreach (var value in colorNodes.Descendants(PsfNamespace + "Value").Select(e => e))
                    {
                        value.Value = "24";
                    }
                }
                else
                {
                    // It did not exist to create it manually in the new ticket
                    // Price to pay to directly control the print drivers, manually buiding their wierd data structures
                    XElement valueNode = GetValueNode();

                    XElement deviceBits = GetPropertyNode("ScoredProperty", "psk:DeviceBitsPerPixel");
                    deviceBits.Add(valueNode);

                    XElement driverBits = GetPropertyNode("ScoredProperty", "psk:DriverBitsPerPixel");
                    driverBits.Add(valueNode);

                    XElement colorType = GetPropertyNode("Option", "psk:Color");
                    colorType.Add(deviceBits);
                    colorType.Add(driverBits);

                    XElement colorFeature = GetPropertyNode("Feature", "psk:PageOutputColor");
                    colorFeature.Add(colorType);

                    // Builds Feature > Option psk:Color > DeviceBitsPerPixel and
                    // DriverBitsPerPixel, each holding the integer 24.
                    root.Add(colorFeature);
                }

                // Save
                root.Save(outStream);
            }
            else
            {
                // Let the underlying .NET PrintTicket handle it
                CommonFeatures.SaveTo(outStream);
            }
        }

        private XElement GetPropertyNode(string type, string name)
        {
            var colorNode = new XElement(PsfNamespace + type);
            colorNode.SetAttributeValue("name", name);
            return colorNode;
        }

        private XElement GetValueNode()
        {
            var valueNode = new XElement(PsfNamespace + "Value");
            // Marked xsd:integer so the schema reads 24 as a number and not a string.
            valueNode.SetAttributeValue(XsiNamespace + "type", "xsd:integer");
            valueNode.Value = "24";
            return valueNode;
        }

    }
}
