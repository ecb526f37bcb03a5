using System.Xml.Linq;

namespace System.Xml.Linq
{
    /// <summary>
    /// Supports reading and writing XElements. Used for Xml serialization.
    /// </summary>
    public interface IXElementSerializable
    {
        /// <summary>
        /// Produces an XElement from a class that supports this interface.
        /// </summary>
        /// <param name="elementName">Name of the XElement to be created.</param>
        /// <returns>XElement containing serialized data. null indicates an error</returns>
        XElement ToXElement(string elementName);

        /// <summary>
        /// Produces an XElement from a class that supports this interface. Called without an element name.
        /// </summary>
        /// <returns>XElement containing serialized data. null indicates an error</returns>
        XElement ToXElement();

        /// <summary>
        /// Reads an Xml Element into an object. The element is contained in whatever was 
        /// returned from a previous call to ToXElement() or ToXml(). Use this while loading instead
        /// of a pre-exisitng constructor.
        /// </summary>
        /// <param name="element">The XElement that was previously created by ToXElement.</param>
        void LoadFromXElement(XElement element);
    }
}
