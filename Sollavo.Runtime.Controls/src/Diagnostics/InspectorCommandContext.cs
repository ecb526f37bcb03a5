/*
 * Mutable state shared by inspector commands: the inspected formset, its view model and inspector,
 * the current evaluation target, the output display and a lazily created event window.
 */
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public class InspectorCommandContext : IHasEventWindow
    {
        private RuntimeEventTracingDisplayWindow _eventWindow;
        private int _watchSequence;

        public IFormsetViewModel FormsetViewModel { get; set; }

        public IFormset Formset { get; set; }

        public ICommandOutputDisplay Output { get; set; }

        public IFormsetInspector Inspector { get; set; }

        public INavigableByUniformId EvaluationContext { get; set; }

        public ICommandProcessor CommandProcessor { get; set; }

        public IEventWindow EventWindow
        {
            get
            {
                // Created on first access and then reused, so every command shares one window.
                return _eventWindow ?? (_eventWindow = new RuntimeEventTracingDisplayWindow { InspectorContext = this });
            }
        }

        /// <summary>
        /// By default only the formset-related members are reset. Output is dropped only when false
        /// is passed, and CommandProcessor and the event window are always kept.
        /// </summary>
        public void Clear(bool clearOnlyFormsetRelated = true)
        {
            Formset = null;
            FormsetViewModel = null;
            Inspector = null;
            EvaluationContext = null;

            if (clearOnlyFormsetRelated == false)
            {
                Output = null;
            }
        }

        public string CreateWatchName(string watch)
        {
            // The counter is incremented before use, so the first name made for "x" is "x1".
            return string.Format("{0}{1}", watch, ++_watchSequence);
        }

        public bool ResolveContext(FormKey key, string sheet = "")
        {
            // Needs Inspector to be set; when nothing is resolved, EvaluationContext keeps its
            // previous value.
            var ctx = Inspector.ResolveContext(key, sheet);
            if (ctx == null)
                return false;

            EvaluationContext = ctx;
            return true;
        }
    }
}
