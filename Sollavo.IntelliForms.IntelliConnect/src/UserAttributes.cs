/*
 * Maps the service's GetUserAttributes XML to an error code and an account number, and back again.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Sollavo.IntelliForms.IntelliConnect
{
    [XmlRoot(ElementName = "GetUserAttributes")]
    public class UserAttributes
    {
        /// <summary>
        /// One serializer instance is shared by both FromXml and ToXml.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(UserAttributes));

        public int ErrorCode { get; set; }

        public string AccountNo { get; set; }

        public static UserAttributes FromXml(XmlNode node)
        {
            return (UserAttributes)serializer.Deserialize(new XmlNodeReader(node));
        }

        public XmlElement ToXml()
        {
            var sb = new StringBuilder();
            // Writing to text and parsing it again yields an element that belongs to a new,
            // standalone XmlDocument.
            serializer.Serialize(XmlWriter.Create(sb), this);
            var doc = new XmlDocument();
            doc.LoadXml(sb.ToString());
            return doc.DocumentElement;
        }
    }
}
