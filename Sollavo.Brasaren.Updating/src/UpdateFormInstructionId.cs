/*
 * Pairs a form master id with an optional checksum; the one-argument constructor leaves CheckSum
 * at its default, and neither value can change after construction.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Brasaren.Updating {
    public class UpdateFormInstructionId {
        public UpdateFormInstructionId(FormMasterId id) {
            Id = id;
        }

        public UpdateFormInstructionId(FormMasterId id, Variant checkSum) {
            Id = id;
            CheckSum = checkSum;
        }

        public FormMasterId Id { get; private set; }

        public Variant CheckSum { get; private set; }
    }
}
