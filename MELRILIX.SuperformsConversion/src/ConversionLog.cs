/*
 * Builds an XML log inside a document the caller passes in. The constructor adds an XML
 * declaration and a "logs" root element. Each Add method then appends one "log" element under that
 * root, holding the message as text, a numeric "id" attribute, a "type" of "error" or
 * "diagnostic", and, in the three-argument forms, a "clientID" attribute. The document passed in
 * should be empty, because the constructor appends a root element and a document can hold only
 * one.
 */
using System.Xml;

namespace MELRILIX.SuperformsConversion
{
  public class ConversionLog
  {
    private XmlDocument _Log;
    private XmlNode _Current;


    /// <summary>
    /// The constructor never reassigns log, so the caller's variable still refers to the same
    /// document, and that document fills up as entries are added.
    /// </summary>
    public ConversionLog(ref XmlDocument log)
    {
      _Log = log;
      _Log.AppendChild(_Log.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
      // _Current stays on the "logs" root for the life of the object, so every entry becomes a
      // direct child of it.
      _Current = _Log.AppendChild(_Log.CreateNode(XmlNodeType.Element, "logs", ""));
    }

    /// <summary>
    /// Any exception while building the element becomes a false return value. For example,
    /// AddError(6, "bad file") appends &lt;log id="6" type="error"&gt;bad file&lt;/log&gt;.
    /// </summary>
    public bool AddError(int ID, string message)
    {
      try
      {
        XmlNode node;
        XmlAttribute idAttribute;
        XmlAttribute typeAttribute;
        
        node = _Log.CreateNode(XmlNodeType.Element, "log", "");
		    // An empty message leaves the element with no text, but the attributes are still
		    // written.
		    if (message != "")
		    {
				    node.InnerText = message;
		    }
        idAttribute = _Log.CreateAttribute("id");
        idAttribute.InnerText = ID.ToString();
        node.Attributes.Append(idAttribute);
        typeAttribute = _Log.CreateAttribute("type");
        typeAttribute.InnerText = "error";
        node.Attributes.Append(typeAttribute);
        _Current.AppendChild(node);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Works like the two-argument form, but also writes a clientID attribute, even when clientID
    /// is empty.
    /// </summary>
    public bool AddError(int ID, string clientID, string message)
    {
      try
      {
        XmlNode node;
        XmlAttribute idAttribute;
        XmlAttribute typeAttribute;
        XmlAttribute clientIDAttribute;
        
        node = _Log.CreateNode(XmlNodeType.Element, "log", "");
		    if (message != "")
		    {
				    node.InnerText = message;
		    }
        idAttribute = _Log.CreateAttribute("id");
        idAttribute.InnerText = ID.ToString();
        node.Attributes.Append(idAttribute);
        typeAttribute = _Log.CreateAttribute("type");
        typeAttribute.InnerText = "error";
        node.Attributes.Append(typeAttribute);
        clientIDAttribute = _Log.CreateAttribute("clientID");
        clientIDAttribute.InnerText = clientID;
        node.Attributes.Append(clientIDAttribute);
        _Current.AppendChild(node);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Matches AddError except that type is "diagnostic"; an empty message again gives an element
    /// with no text.
    /// </summary>
    public bool AddDiagnostic(int ID, string message)
    {
      try
      {
        XmlNode node;
        XmlAttribute idAttribute;
        XmlAttribute typeAttribute;
        
        node = _Log.CreateNode(XmlNodeType.Element, "log", "");
		    if (message != "")
		    {
				    node.InnerText = message;
		    }
        idAttribute = _Log.CreateAttribute("id");
        idAttribute.InnerText = ID.ToString();
        node.Attributes.Append(idAttribute);
        typeAttribute = _Log.CreateAttribute("type");
        typeAttribute.InnerText = "diagnostic";
        node.Attributes.Append(typeAttribute);
        _Current.AppendChild(node);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Diagnostic counterpart of the three-argument AddError; ProcessForms calls it with codes such
    /// as 51 to 54.
    /// </summary>
    public bool AddDiagnostic(int ID, string clientID, string message)
    {
      try
      {
        XmlNode node;
        XmlAttribute idAttribute;
        XmlAttribute typeAttribute;
        XmlAttribute clientIDAttribute;
        
        node = _Log.CreateNode(XmlNodeType.Element, "log", "");
		    if (message != "")
		    {
				    node.InnerText = message;
		    }
        idAttribute = _Log.CreateAttribute("id");
        idAttribute.InnerText = ID.ToString();
        node.Attributes.Append(idAttribute);
        typeAttribute = _Log.CreateAttribute("type");
        typeAttribute.InnerText = "diagnostic";
        node.Attributes.Append(typeAttribute);
        clientIDAttribute = _Log.CreateAttribute("clientID");
        clientIDAttribute.InnerText = clientID;
        node.Attributes.Append(clientIDAttribute);
        _Current.AppendChild(node);
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
