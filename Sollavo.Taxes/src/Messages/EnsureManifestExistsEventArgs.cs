using System;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments to determine if return data exists.
    /// </summary>
    public class EnsureManifestExistsEventArgs : EventArgs
    {
        /// <summary>
        /// Not used
        /// </summary>
        public static readonly EnsureManifestExistsEventArgs NotUsed = new EnsureManifestExistsEventArgs();

        /// <summary>
        /// Gets or sets a value indicating whether the manifest exists for the current return.
        /// </summary>
        public bool Result { get; set; }
    }
}
