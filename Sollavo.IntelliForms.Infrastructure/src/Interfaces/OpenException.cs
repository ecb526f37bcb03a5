/*
 * Exception for failed opens that carries a caption next to the message, plus a public NoForms
 * flag that the constructor leaves false.
 */
using System;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public class OpenException : Exception
    {
        public bool NoForms;

        public string Caption { get; private set; }

        public OpenException(string message, string caption)
            : base(message)
        {
            Caption = caption;
        }
    }
}
