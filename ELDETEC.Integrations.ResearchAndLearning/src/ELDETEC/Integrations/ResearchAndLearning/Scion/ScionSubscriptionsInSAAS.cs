/*
 * Maps the QuerySubscriptionInSAAS reply to an error code and PermissibleUnits, a comma-separated
 * string of integer ids that the Scion authorizer splits and caches. Both directions use one
 * static XmlSerializer, and ToXml reparses the serialized string into an XmlDocument root element.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ELDETEC.Integrations.ResearchAndLearning.Scion
{
	[XmlRoot(ElementName="QuerySubscriptionInSAAS")]
	public class ScionSubscriptionsInSAAS
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ScionSubscriptionsInSAAS));
		[XmlElement(ElementName="ErrorCode")]
		public int ErrorCode {get;set;}
		[XmlElement(ElementName="PermissibleUnits")]
		public string PermissibleUnits {get;set;}

		public static ScionSubscriptionsInSAAS FromXml(XmlNode element)
		{
			return (ScionSubscriptionsInSAAS)serializer.Deserialize(new XmlNodeReader(element));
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
