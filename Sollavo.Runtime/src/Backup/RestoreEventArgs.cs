using Sollavo.Core.Data;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides data with instructions on how to handle restoral conflicts (i.e. item with id already exists).
    /// </summary>
    public class RestoreEventArgs<T> : DataEventArgs<T>
    {
        /// <summary>
        /// Initializes a new instance of the RestoreEventArgs class.
        /// </summary>
        /// <param name="data">The data to be passed with the event.</param>
        public RestoreEventArgs(T data) : base(data)
        {
        }

        /// <summary>
        /// Gets or sets user friendly type of item being restored.
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Gets or sets user friendly name of item being restored.
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Gets or sets an object containing info about the action to be taken while restoring the item.
        /// </summary>
        public ServiceAction Action { get; set; }

        /// <summary>
        /// Gets or sets a string containing the identity of a user who has locked the item being restored (if any).
        /// </summary>
        public string LockedBy { get; set; }
    }
}
