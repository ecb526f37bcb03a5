/*
 * Builds the read-only list for the confirmation dialog. Each installed state and each newly
 * chosen state is wrapped in a StateSelection, using the value ApplicationConstants.StateList
 * holds for that key. The two lists are combined and ordered by state. DisplayText picks its
 * wording by whether any installed states exist.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.UI.Wpf.UI;
using Sollavo.IntelliForms.Infrastructure;

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    public class SelectStatesConfirmationViewModel : StandardDialogViewModel
    {
        private readonly List<StateSelection> _installedStates;
        private readonly List<StateSelection> _selectedStates;
        private readonly IEnumerable<StateSelection> _stateList;

        public SelectStatesConfirmationViewModel(IEnumerable<string> installedStates, IEnumerable<string> selectedStates)
        {
            _installedStates = new List<StateSelection>();
            foreach (var state in installedStates)
            {
                // Installed states pass false as the last constructor argument and new picks pass
                // true, so the two kinds differ within the combined list.
                _installedStates.Add(new StateSelection(ApplicationConstants.StateList[state], true, false));
            }

            _selectedStates = new List<StateSelection>();
            foreach (var state in selectedStates)
            {
                _selectedStates.Add(new StateSelection(ApplicationConstants.StateList[state], true, true));
            }

            // Union and OrderBy are deferred, so the combined, ordered sequence is rebuilt each
            // time StateList is enumerated.
            _stateList = _installedStates.Union(_selectedStates).OrderBy(selection => selection.State);
        }

        public string DisplayText
        {
            get
            {
                return _installedStates.IsNullOrEmpty() ? "The state(s) to be activated are listed below." :
                                                          "The states(s) to be activated or already activated are listed below.";
            }
        }

        public IEnumerable<StateSelection> StateList
        {
            get { return _stateList; }
        }
    }
}
