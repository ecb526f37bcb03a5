using System;

namespace Sollavo.Infrastructure.Identification
{
    /// <summary>
    /// File describes information that uniquely identifies a machine
    /// </summary>
    public interface IMachineInfoProvider
    {           
      
        /// <summary>
        /// Gets the fingerprint info.
        /// </summary>
        MachineInfo Current { get; }

        /// <summary>
        /// Raised when the fingerprint info has changed
        /// </summary>
        IObservable<MachineInfo> Changed { get; }
    }
}
