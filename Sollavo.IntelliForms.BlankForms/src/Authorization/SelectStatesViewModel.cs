/*
 * Tracks the states a user picks on top of those already authorized, capping the total at the
 * authentication's maximum. Every StateSelection reports changes to one handler, which updates the
 * pick list, refreshes the add command and enables or disables the unchecked states. The add
 * command raises ShowStateFormsDialog, and a subscriber calls UpdateSelectedStates after
 * confirmation to write the merged list back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Sollavo.Core.Model;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    public class SelectStatesViewModel : StandardDialogViewModel
    {
        private readonly IAuthentication _authentication;
        private readonly int _maxSelectedStates;
        private readonly IList<string> _installedStates;
        private List<string> _selectedStates;
        public EventHandler<CancelEventArgs<List<string>>> ShowStateFormsDialog;

        public SelectStatesViewModel(IAuthentication authentication)
        {
            _authentication = authentication;
            _installedStates = authentication.AuthorizedStates;
            _maxSelectedStates = authentication.MaximumStatesToAuthorize;

            AddStateCommand = new DelegateCommand<object>(AddState, CanAddState);
            InitializeValues();
        }

        private void InitializeValues()
        {
            _selectedStates = new List<string>();
            StateSelections = new ObservableCollection<StateSelection>();
            foreach (var state in ApplicationConstants.StateList.Keys)
            {
                // _selectedStates is still empty here, so a state starts checked only if it is
                // installed. The last argument is false for installed states, and for every state
                // once the installed count equals the maximum; with max 3 and 3 installed, nothing
                // can be added.
                var selection = new StateSelection(state, _selectedStates.Contains(state) || _installedStates.Contains(state), (!_installedStates.Contains(state) && !(_installedStates.Count == _maxSelectedStates)));
                selection.PropertyChanged += StateSelectionPropertyChangedHandler;
                StateSelections.Add(selection);
            }
        }

        public ObservableCollection<StateSelection> StateSelections { get; set; }

        public DelegateCommand<object> AddStateCommand { get; private set; }

        public int MaxSelectedStates
        {
            get { return _maxSelectedStates; }
        }

        public IList<string> InstalledStates
        {
            get { return _installedStates; }
        }

        public IList<string> SelectedStates 
        { 
            get { return _selectedStates; } 
        }

        #region Private Methods

        private void AddState(object obj)
        {
            var statesToUpdate = new List<string>();
            _selectedStates.ForEach(state =>
                {
                    if (!_installedStates.Contains(state)) statesToUpdate.Add(state);
                });
            ShowStateFormsDialog.RaiseEvent(this, new CancelEventArgs<List<string>>());
        }

        private bool CanAddState(object obj)
        {
            // The command needs at least one pick and no more picks than remaining slots: with max
            // 5 and 2 installed, 3 picks allow it and 4 do not.
            return (_selectedStates.Count != 0 && !(_selectedStates.Count > (_maxSelectedStates - _installedStates.Count)));
        }

        private void StateSelectionPropertyChangedHandler(object sender, PropertyChangedEventArgs args)
        {
            var selection = sender as StateSelection;
            // Only changes to Selected matter; other notifications are ignored.
            if (selection == null || !args.PropertyName.Equals("Selected")) return;

            if (selection.Selected && !_selectedStates.Contains(selection.State))
            {
                _selectedStates.Add(selection.State);
                AddStateCommand.RaiseCanExecuteChanged();
            }
            else if(!selection.Selected)
            {
                _selectedStates.Remove(selection.State);
                AddStateCommand.RaiseCanExecuteChanged();
            }

            // Checked and installed items are skipped, so checked ones stay uncheckable; with max
            // 5, 2 installed and 3 picked, 3 < 3 is false and the rest are disabled.
            foreach (var state in StateSelections.Where(s => !s.State.Equals(selection.State) && !_installedStates.Contains(s.State) && !_selectedStates.Contains(s.State)))
            {
                state.Enabled = _selectedStates.Count < _maxSelectedStates - _installedStates.Count;
            }
        }

        public void UpdateSelectedStates()
        {
            // Union drops states found in both lists before the sorted result replaces
            // AuthorizedStates and listeners are notified.
            var selectedStates = _installedStates.Union(_selectedStates).ToList();
            selectedStates.Sort();
            _authentication.AuthorizedStates = selectedStates;
            _authentication.FireAuthorizationInfoChanged(); 
        }

        #endregion
    }
}
