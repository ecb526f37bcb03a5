/*
 * Holds the LoginToken XML returned by the Scion login call: an error code, the WBID and session
 * id later used for subscription queries, and the authentication token added to research links.
 * Both conversions use one shared serializer, and ToXml goes through an intermediate string
 * reparsed into an XmlDocument.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ELDETEC.Integrations.ResearchAndLearning.Scion
{
	[XmlRoot(ElementName="LoginToken")]
	public class ScionLoginToken
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ScionLoginToken));
		[XmlElement(ElementName="ErrorCode")]
		public int ErrorCode {get;set;}
		[XmlElement(ElementName="WBID")]
		public string WBID {get;set;}
		[XmlElement(ElementName="SessionID")]
		public int SessionID {get;set;}
		[XmlElement(ElementName="AtlasAuthenticationToken")]
		public string AtlasAuthenticationToken {get;set;}

		public static ScionLoginToken FromXml(XmlNode element)
		{
			return (ScionLoginToken)serializer.Deserialize(new XmlNodeReader(element));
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
