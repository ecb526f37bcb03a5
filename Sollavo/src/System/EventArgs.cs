namespace System
{
    /// <summary>
    /// Event arguments carrying a single data value.
    /// </summary>
    /// <typeparam name="T">Type of the carried data.</typeparam>
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// The carried data.
        /// </summary>
        private readonly T _data;

        /// <summary>
        /// Initializes a new instance with the given data.
        /// </summary>
        /// <param name="data">The data to carry.</param>
        public EventArgs(T data)
        {
            // The data is fixed at construction. A reference-typed T is shared with the creator,
            // so changes to that object show through Data.
            _data = data;
        }

        /// <summary>
        /// Gets the carried data.
        /// </summary>
        public T Data
        {
            get
            {
                return _data;
            }
        }
    }
}
