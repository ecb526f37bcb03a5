/*
 * Holds the jump targets a dialog lists and raises TargetSelected whenever SelectedTarget is
 * assigned. Type picks the help key.
 */
using Sollavo.UI.Wpf.UI;
using System.Collections.Generic;

namespace Sollavo.Infrastructure.UI
{
    public class JumpToViewModel : StandardDialogViewModel
    {
        public JumpToViewModel()
        {
        }

        public IEnumerable<JumpToOption> AvailableTargets { get; set; }

        private JumpToOption _selectedTarget;
        public JumpToOption SelectedTarget
        {
            get { return _selectedTarget; }
            set
            {
                // Every assignment raises the event, even one of null or of the same target, and
                // JumpToDialog closes on it.
                _selectedTarget = value;
                OnTargetSelected();
            }
        }

        /// <summary>
        /// The empty default handler lets the event be raised with no subscribers.
        /// </summary>
        public event System.EventHandler TargetSelected = delegate { };
        protected void OnTargetSelected()
        {
            this.TargetSelected(this, System.EventArgs.Empty);
        }

        public string Type { get; set; }
        /// <summary>
        /// Any Type other than the two known values gives an empty help key.
        /// </summary>
        public string HelpTarget
        {
            get
            {
                switch (Type)
                {
                    case "JumpTo":
                        return "TaxManager.JumpTo";
                    case "CrossReference":
                        return "TaxManager.CrossReference";
                    default:
                        return "";
                }
            }
        }
    }
}
