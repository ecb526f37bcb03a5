using System;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Bookmarks compare by Title and ParentTitle alone, not by reference.
    /// </summary>
    public class BookmarkData : IEquatable<BookmarkData>
    {
        /// <summary>
        /// A bookmark in a pdf file.
        /// </summary>
        public BookmarkData()
        {
            // Starts with empty strings so the comparisons in Equals never see a null from a
            // default instance.
            Title = "";
            ParentTitle = "";
        }
        /// <summary>
        /// The title of this bookmark.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The title of the parent bookmark.
        /// </summary>
        public string ParentTitle { get; set; }

        /// <summary>
        /// Object.Equals and GetHashCode are not overridden, so hash-based collections still
        /// compare bookmarks by reference.
        /// </summary>
        public bool Equals(BookmarkData other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.Title == Title
                   && other.ParentTitle == ParentTitle;
        }

    }
}
