/*
 * Compares downloaded manifest bytes with the CRC32 value stored in the descriptor's CheckSum
 * metadata. It treats the following as valid: a null descriptor, null data, or a checksum that is
 * absent, unparsable or zero. It fails only when the two numbers differ. A mismatch is reported
 * through the logger action, and the parameterless constructor routes that message to a Gibraltar
 * Log warning.
 */
using System;
using Gibraltar.Agent;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Manifests.App;

namespace Sollavo.Runtime.Structure.Manifests
{
    public class FormsManifestValidator : IFormsManifestValidator
    {
        private readonly Action<string> _logger;

        public FormsManifestValidator()
        : this(mess => Log.Warning("Sollavo.Runtime", nameof(FormsManifestValidator), mess))
        {
        }

        public FormsManifestValidator(Action<string> logger)
        {
            _logger = logger;
        }

        public bool IsValid(IHasMetadata manifestDescriptor, IBinaryData manifestData)
        {
            if (manifestDescriptor == null || manifestData == null)
            {
                return true;
            }

            // The default of 0 turns a missing key into "0", which parses to zero and so skips the
            // comparison.
            var manifestCheckSum = manifestDescriptor.Metadata.GetValueOrDefault(App.AppManifestMetadata.CheckSum, 0).AsString;
            if (!uint.TryParse(manifestCheckSum, out var descriptorCheckSum) || descriptorCheckSum == 0)
            {
                return true;
            }

            // Example: a stored CheckSum of "305419896" is parsed to 305419896 and must equal the
            // CRC32 of the whole byte array, otherwise false is returned.
            var providerCheckSum = new Crc32().From(manifestData.Bytes, manifestData.Bytes.Length);
            if (descriptorCheckSum != providerCheckSum)
            {
                _logger(string.Format("Checksum in descriptor ({0}) is different than the one calculated for the downloaded manifest ({1})", descriptorCheckSum, providerCheckSum));
                return false;
            }

            return true;
        }
    }
}
