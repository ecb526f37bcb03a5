/*
 * Backs the dialog that picks an import source. NextButtonCommand only raises CloseRequest, which
 * the dialog handles by closing with a true result. The three source flags are plain
 * auto-properties that raise no change notification in this class, and HelpKeyword always returns
 * the same fixed string.
 */
using System;
using System.Windows;
using Sollavo.IntelliForms.BaseModels;

namespace Sollavo.IntelliForms.ProfileImports.UI
{
    public class SelectImportDialogViewModel : BaseModel
    {
        public SelectImportDialogViewModel()
        {
            NextButtonCommand = new Prism.Commands.DelegateCommand<object>(HandleNextButtonCommand);
        }

        private void HandleNextButtonCommand(object obj)
        {
            if (CloseRequest != null)
            {
                CloseRequest(obj, new EventArgs());
            }
        }
        
        public event EventHandler<EventArgs> CloseRequest;

        public Prism.Commands.DelegateCommand<object> NextButtonCommand { get; set; }

        public bool IsSuperForm { get; set; }
        
        public bool IsIntelliforms { get; set; }

        public bool IsDorlalia { get; set; }

        public string HelpKeyword
        {
            get
            {
                return "Import Profiles";
            }
        }
    }
}
