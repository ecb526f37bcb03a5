/*
 * Opens the help instruction for each requested form. Each instruction-info item is looked up by
 * year and name in the form-master metadata. If the instruction is available, the help command is
 * raised with an address built from the year and the form name; otherwise a dialog says the
 * instruction is not available.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Gibraltar;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Update
{
    [Export(typeof(IItemOpener))]
    class FormInstructionsOpener : IItemOpener
    {
        private readonly IMultiYearFormMasterRepository _formMasterRepo;

        [ImportingConstructor]
        public FormInstructionsOpener(IMultiYearFormMasterRepository formMasterRepo)
        {
            _formMasterRepo = formMasterRepo;
        }

        public bool CanOpen<T>(IEnumerable<T> items)
        {
            // Decided by the element type alone; the items themselves are not examined.
            return typeof(InstructionOpenInfo).IsAssignableFrom(typeof(T));
        }

        public Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters) where TResult : class
        {
            var openInfos = items.OfType<InstructionOpenInfo>().ToArray();
            // Items are opened one by one on the calling thread; the returned task is already
            // complete with an empty array, and progress, token and parameters are not used.
            openInfos.ForEach(OpenFormInstruction);
            return Task.FromResult(new TResult[] { });
        }

        private void OpenFormInstruction(InstructionOpenInfo openInfo)
        {
            // Without a repository or metadata service nothing is shown at all, not even the
            // unavailable message.
            if (_formMasterRepo == null) return;
            var masterService = _formMasterRepo.GetManifestServer(openInfo.MasterId.Year).FormMasterMetadataRepository();
            if (masterService == null) return;
            // A descriptor matches when its Id, turned into a string, equals the master name.
            var descriptor = masterService.Descriptors.FirstOrDefault(d => d.Id.ToString().Equals(openInfo.MasterId.Name));
            // Treated as unavailable when nothing matches, its PdfVer is zero, or HasInstruction
            // is negative.
            if(descriptor == null || descriptor.Metadata[FormMasterMetadata.PdfVer].AsInt32 == 0 || descriptor.Metadata[FormMasterMetadata.HasInstruction].AsInt32 < 0)
            {
                // The message names the descriptor's MenuName, or the raw master name when no
                // descriptor matched.
                SimpleMessage.ShowDialog(Application.Current.MainWindow, "Instruction not available", "The {0} instruction is currently not available.".FormatWith(descriptor == null ? (Variant)openInfo.MasterId.Name : descriptor.Metadata[FormMasterMetadata.MenuName]), SollavoDialogIcons.Information);

            }
            else
            {
                var instructionUrl = $"https://instructions.example/Redirect.aspx?prod=PPIII&NormVal=NON:%20FORM%20{openInfo.MasterId.Year}|I|{openInfo.FormName}";
                ApplicationCommands.Help.Execute(instructionUrl, null);
            }
        }
    }
}
