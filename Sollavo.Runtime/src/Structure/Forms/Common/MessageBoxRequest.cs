using System;
using System.Windows;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    /// <summary>
    /// Event data: a handler shows the box and writes Result back.
    /// </summary>
    public class MessageBoxRequest : EventArgs
    {
        public string Title;
        public string Caption;
        public MessageBoxButton Button;
        public MessageBoxImage Image;

        // Return the result back to the caller
        public MessageBoxResult Result;
    }
}
