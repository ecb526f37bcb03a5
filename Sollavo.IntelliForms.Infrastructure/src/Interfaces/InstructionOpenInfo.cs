/*
 * Request data for opening a form's instructions: the form name, its master id, and whether to
 * prompt before a download.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public class InstructionOpenInfo
    {
        public bool PromptOnDownload { get; set; }
        public string FormName { get; set; }
        public FormMasterId MasterId { get; set; }
    }
}
