namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Reads sheet XML without rejecting invalid characters and keeps all whitespace, so cell text
    /// comes through as stored.
    /// </summary>
    internal class CharacterSafeXmlTextReader : XmlTextReader
    {
        public CharacterSafeXmlTextReader(Stream stream)
            : base(stream)
        {
        }

        public override XmlReaderSettings Settings
        {
            get
            {
                var first = base.Settings ?? new XmlReaderSettings();
                // Settings returned by the base, or defaults when it has none, are altered on each
                // read before being handed to the caller.
                first.CheckCharacters = false;
                return first;
            }
        }

        /// <summary>
        /// Reported as preserve regardless of xml:space in the document, so leading and trailing
        /// spaces in values are kept.
        /// </summary>
        public override XmlSpace XmlSpace => XmlSpace.Preserve;
    }
}
