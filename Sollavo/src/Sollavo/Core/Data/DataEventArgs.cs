using System;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// Event data carrying one value, e.g. the result of a repository action.
    /// </summary>
    public class DataEventArgs<T> : EventArgs
    {
        public DataEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
