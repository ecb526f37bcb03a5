/*
 * Exception that carries only a caller-supplied message and adds no data of its own.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using System;

    public class FormInstanceAlreadyInUseException : Exception
    {
        public FormInstanceAlreadyInUseException(string message)
            : base(message)
        {
        }
    }
}
