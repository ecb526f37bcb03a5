using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Collection of IBinaryAttachment objects
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("69B611F1-EC3E-4160-8F62-47A4DE5332D8")]
    [ComVisible(true)]
    public class BinaryAttachmentCollection : IBinaryAttachmentCollection, IEnumerable<IBinaryAttachment>, IEnumerable
    {
        /// <summary>
        /// Order is insertion order, adjusted by Insert and Remove; indexes are positions in this
        /// list.
        /// </summary>
        private readonly List<IBinaryAttachment> binaryAttachments = new List<IBinaryAttachment>();

        /// <summary>
        /// index operator
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IBinaryAttachment this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
                return binaryAttachments[index];
            }
            set
            {
                // The setter does not check for null, so a null entry can be stored here even
                // though Add rejects null.
                binaryAttachments[index] = value;
            }
        }

        /// <summary>
        /// Add a document to the collection.
        /// </summary>
        /// <param name="binaryAttachment"></param>
        public void Add(IBinaryAttachment binaryAttachment)
        {
            // Add refuses null, but Insert and the indexer do not.
            if (binaryAttachment == null)
            {
                throw new ArgumentNullException("binaryAttachment");
            }
            // Duplicates are allowed; the same attachment can be added more than once.
            binaryAttachments.Add(binaryAttachment);
        }

        /// <summary>
        /// Count getter
        /// </summary>
        public int Count { get { return binaryAttachments.Count; } }

        /// <summary>
        /// IndexOf
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(IBinaryAttachment value)
        {
            // Returns -1 when the attachment is not present; matching uses the attachment's
            // Equals.
            return binaryAttachments.IndexOf(value);
        }

        /// <summary>
        /// Insert a document attachment in location
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, IBinaryAttachment value)
        {
            // An index of Count appends; anything beyond Count throws.
            binaryAttachments.Insert(index, value);
        }

        /// <summary>
        /// Remove document attachment from collection
        /// </summary>
        /// <param name="value"></param>
        public void Remove(IBinaryAttachment value)
        {
            // Only the first matching entry is removed; a missing value is ignored without error.
            binaryAttachments.Remove(value);
        }

        /// <summary>
        /// Determine if collection contains the document
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(IBinaryAttachment value)
        {
            return binaryAttachments.Contains(value);
        }

        /// <summary>
        /// IEnumerable implementation
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// IEnumerable implementation
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public IEnumerator<IBinaryAttachment> GetEnumerator()
        {
            // The enumerator is invalidated if the collection is modified during enumeration.
            return (IEnumerator<IBinaryAttachment>)binaryAttachments.GetEnumerator();
        }
    }
}
