namespace Sollavo.Core.Model
{
    /// <summary>
    /// Cancellable event data carrying one item; a handler may set Cancel or hand back an Item.
    /// </summary>
    public class CancelEventArgs<T> : System.ComponentModel.CancelEventArgs
    {
        public CancelEventArgs()
        {
        }

        public CancelEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; set; }
    }
}
