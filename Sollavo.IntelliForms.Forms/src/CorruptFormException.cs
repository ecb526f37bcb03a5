/*
 * Signals a form that could not be used, carrying its name. The constructor taking only an
 * exception copies just the message, leaving the name and inner exception unset.
 */
using System;

namespace Sollavo.IntelliForms.Forms
{
    public class CorruptFormException : Exception
    {
        public string CorruptFormName { get; private set; }

        public CorruptFormException(Exception ex) : base(ex.Message) { }
        public CorruptFormException(string message, string corruptFormName) : base(message) { CorruptFormName = corruptFormName; }
        public CorruptFormException(Exception ex, string corruptFormName) : base(ex.Message, ex) { CorruptFormName = corruptFormName; }
    }
}
