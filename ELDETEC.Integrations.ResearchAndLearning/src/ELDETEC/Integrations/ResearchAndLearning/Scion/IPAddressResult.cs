/*
 * Maps the XML returned by the IP address lookup call, a GetIPAddress element with ErrorCode and
 * IPAddress children, to and from an object through one shared XmlSerializer. ToXml serializes
 * into a string, then reparses it and returns the root element.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ELDETEC.Integrations.ResearchAndLearning.Scion
{
	[XmlRoot(ElementName="GetIPAddress")]
	public class IPAddressResult
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(IPAddressResult));
		[XmlElement(ElementName="ErrorCode")]
		public int ErrorCode {get;set;}
		[XmlElement(ElementName="IPAddress")]
		public string IPAddress {get;set;}

		public static IPAddressResult FromXml(XmlNode node)
		{
			return (IPAddressResult)serializer.Deserialize(new XmlNodeReader(node));
		}

		public XmlElement ToXml()
		{
			var str = new StringBuilder();
			serializer.Serialize(XmlWriter.Create(str), this);
			var document = new XmlDocument();
			document.LoadXml(str.ToString());

			return document.DocumentElement;
		}
	}
}
