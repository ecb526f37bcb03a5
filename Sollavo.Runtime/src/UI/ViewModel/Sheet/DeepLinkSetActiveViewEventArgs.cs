/*
 * Event data of type T plus a Successful flag that a handler sets to report the outcome.
 */
using System;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class DeepLinkSetActiveViewEventArgs<T> : EventArgs<T>
    {

        public DeepLinkSetActiveViewEventArgs(T data) : base(data)
        {
        }

        public bool Successful { get; set; }
    }
}
