using System;
using System.Xml;


/*
 * This object creates the client xml object that is used by the conversion object.
 */ 
namespace MELRILIX.SuperformsConversion
{
  public class ClientBuilder
  {
    private XmlDocument _Client;
    /// <summary>
    /// Insertion cursor: the element-creating overload of AddNode moves it onto each new element,
    /// so the following AddAttribute calls land on that element.
    /// </summary>
    private XmlNode _Current;
    private string _ClientID = "";
    private string _ClientPath = "";

		public ClientBuilder()
		{
       _Client = new XmlDocument();
       _Client.AppendChild(_Client.CreateNode(XmlNodeType.Element, "client", ""));
    }

		// Adds a field as a node on the client xml object
		public bool AddSTFData(string form, int formcount, string page, int count, string copy, string field, string layer, string data)
    {
       // Do nothing if there is no data in the field.
       if (data.Trim() == string.Empty)
       {
         // Blank or whitespace-only values add nothing, so a form whose fields are all empty never
         // gets a form element.
         return true;
       }

       try
       {
          // Process form data if any exists.
          // See if form exists (based on the form id).
          if (_Client.SelectSingleNode("/client/form[@id =\"" + form + "\"][@count =\"" + formcount + "\"]") != null)
          {
             // A form is matched on both id and count, so the same form id from two different
             // files stays as two separate form elements.
             _Current = _Client.SelectSingleNode("/client/form[@id =\"" + form + "\"][@count =\"" + formcount + "\"]");
             // See if the page exists.
             if (_Current.SelectSingleNode("./page[@id = \"" + page + "\"][@count = \"" + count.ToString() + "\"]") !=  null)
             {
                //If page exists, add the field to that page.
                _Current = _Current.SelectSingleNode("./page[@id = \"" + page + "\"][@count = \"" + count.ToString() + "\"]");
                // No duplicate check: adding the same field id twice on one page gives two field
                // elements.
                this.AddNode("field", data, "id", field);
                this.AddAttribute("layer", layer);
             }
             else
             {
                // If the page does not exist yet, add a page with the field included.
                this.AddNode("page", "", "id", page);
                // Copy and count go on the new page because _Current now points at it; copy is the
                // "y"/"n" flag passed in from the conversion.
                this.AddAttribute("copy", copy);
                this.AddAttribute("count", count.ToString());
 		            this.AddNode("field", data, "id", field);
                this.AddAttribute("layer", layer);
             }
          }
          else
          {
            // If the form does not exist yet, add the form with the page and field included.
            _Current = _Client.SelectSingleNode("/client");
            // AddAttribute drops empty values, so an empty form id still creates a form element,
            // but with no count the later lookups in SetProfileName will not find it.
            this.AddNode("form", "", "id", form);
            this.AddAttribute("count", formcount.ToString());
             this.AddNode("page", "", "id", page);
             this.AddAttribute("copy", copy);
             this.AddAttribute("count", count.ToString());
 		         this.AddNode("field", data, "id", field);
             this.AddAttribute("layer", layer);
          }
          return true;
        }
        catch
        {
          // Return false if there was an error in adding data to the current client xml object.
          return false;
        }
    }

    

    public string ClientID
    { 
      get
      {
        return _ClientID;
      }
      set
      {
        _ClientID = value;
      }
    }

    public string ClientPath
    { 
      get
      {
        return _ClientPath;
      }
      set
      {
        _ClientPath = value;
      }
    }

    /// <summary>
    /// Does nothing when no form with that id and count was ever added, for example when all its
    /// fields were blank.
    /// </summary>
    public void SetProfileName(string form, int formcount, string name)
    {
       if (_Client.SelectSingleNode("/client/form[@id = \"" + form + "\"][@count = \"" + formcount + "\"]") != null)
       {
         _Current = _Client.SelectSingleNode("/client/form[@id = \"" + form + "\"][@count = \"" + formcount + "\"]");
         this.AddAttribute("name", name);
       }
    }

 		/// <summary>
 		/// Call once, after all forms are added; an empty id or path leaves that attribute off the
 		/// client element.
 		/// </summary>
 		public void SetClientInfo()
    {
       _Current = _Client.SelectSingleNode("/client");
       if (_ClientID != "")
       {
         this.AddAttribute("id", _ClientID);
       }
       if (_ClientPath != "")
       {
         this.AddAttribute("dir", _ClientPath);
       }
    }

    public bool HasForms()
    {
      XmlNodeList nodes;

      nodes = _Client.SelectNodes("/client/form");

      if (nodes.Count > 0)
        return true;
      else
        return false;
    }
    
		public XmlDocument ClientXml
    {
      get
      {
        return _Client;
      }
    }

    /// <summary>
    /// Adds a child with one attribute and makes it the new cursor, so the calls that follow nest
    /// under it.
    /// </summary>
    private void AddNode(string nodeName, object nodeValue, string attribName, object attribValue)
    {
       XmlNode node;
       XmlAttribute attribute;
       string value;
       string attributeValue;

       // Create the node element.
       node = _Client.CreateNode(XmlNodeType.Element, nodeName, "");
       // Set the text value of the node.
		   value = nodeValue.ToString();
       if (value != "")
       {
		     node.InnerText = value;
       }
       // Convert attribute value to string.
       attributeValue = attribValue.ToString();
       // Create the attribute.
       attribute = _Client.CreateAttribute(attribName);
       attribute.InnerText = attributeValue ;
       // Add the attribute to the node.
       node.Attributes.Append(attribute);
       // Add the node to the current node list.
       _Current = _Current.AppendChild(node);
    }

    /// <summary>
    /// Unlike the other overload, this leaves the cursor where it is.
    /// </summary>
    private void AddNode(string nodeName, object Value)
    {
       XmlNode node;
       string value;

       // Create the node element.
       node = _Client.CreateNode(XmlNodeType.Element, nodeName, "");
       value = Value.ToString();
       // Set the node value if it is not an empty string.
       if(value != "") 
       {
         node.InnerText = value;
       }
       // Add the node to the current node list.
       _Current.AppendChild(node);
    }

    /// <summary>
    /// Empty values are skipped, so an attribute written as "" is left off rather than written
    /// empty.
    /// </summary>
    private void AddAttribute(string attributeName, object Value)
    {
       XmlAttribute attribute;
       string attributeValue;

       // convert the attribute value to a string.
       attributeValue = Value.ToString();
       // Do not add the attribute if it is an empty string.
       if (attributeValue != "")
       {
         attribute = _Client.CreateAttribute(attributeName);
         attribute.InnerText = attributeValue;
         _Current.Attributes.Append(attribute);
       }
    }
  }
}
