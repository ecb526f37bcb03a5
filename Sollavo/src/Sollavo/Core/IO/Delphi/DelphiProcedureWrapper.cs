using System;

namespace Sollavo.Core.IO.Delphi
{
    /// <summary>
    /// Wraps Delphi functions that use non-repeater data buffer procedures to fill in data.
    /// </summary>
    public class DelphiProcedureWrapper
    {
        /// <summary>
        /// Returns the same value as _procedure.
        /// </summary>
        internal IntPtr Procedure => _procedure;

        internal IntPtr _procedure = IntPtr.Zero;

        public DelphiProcedureWrapper(IntPtr procedure)
        {
            _procedure = procedure;
        }

        /// <summary>
        /// True when the wrapper was built from IntPtr.Zero, meaning there is no native procedure
        /// behind it.
        /// </summary>
        public bool HasNullPointer
        {
            get { return Procedure == IntPtr.Zero; }
        }

    }

}
