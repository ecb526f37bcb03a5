using System;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Implements the IBinaryAttachment interface
    /// </summary>
    [Guid("69FEB2BA-EA55-409F-9B4C-1487F9947773")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class BinaryAttachment : IBinaryAttachment
    {
        /// <summary>
        /// Parameterless constructor required by Entities
        /// </summary>
        public BinaryAttachment()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="description"></param>
        /// <param name="location"></param>
        /// <param name="data"></param>
        public BinaryAttachment(string name, string type, string description, string location, byte[] data)
        {
            // The constructor stores every argument as given, with no null checks; Data keeps the
            // caller's array reference rather than a copy.
            DocumentName = name;
            DocumentType = type;
            Description = description;
            AttachmentLocation = location;
            // Because Data is the same array the caller passed, later changes to that array show
            // through this attachment.
            Data = data;
        }

        /// <summary>
        /// Getter/Setter for Document name
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// Getter/Setter for Document type
        /// </summary>
        public string DocumentType { get; set; }

        /// <summary>
        /// Getter/Setter for description field
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Getter/Setter for Attachment location field
        /// </summary>
        public string AttachmentLocation { get; set; }

        /// <summary>
        /// Getter/Setter for Data
        /// </summary>
        public byte[] Data { get; set; }
    }
}
