/*
 * Holds the rows and column keys for the profile import dialog and decides when its Continue
 * command is enabled. Each collection setter hooks PropertyChanged on every item, so any item
 * change makes the command query its enabled state again. Executing the command raises
 * CloseRequest, and the dialog answers by closing with a true result. The column key lists decide
 * which DataGrid columns the dialog builds, and a tab is removed when its columns or its rows are
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.ProfileImports.Models;
using Sollavo.Metadata;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.ProfileImports.UI
{
    public class ProfileImportDialogViewModel : StandardDialogViewModel
    {
        public ProfileImportDialogViewModel()
        {
            // The command is created before any collection is set, because the setters' handlers
            // call RaiseCanExecuteChanged on it.
            ContinueButtonCommand = new Prism.Commands.DelegateCommand<object>(ContinueButtonExecute, ContinueButtonCanExecute);
        }
        
        private void ContinueButtonExecute(object obj)
        {
            if (CloseRequest != null)
            {
                CloseRequest(obj, new EventArgs());
            }
        }

        /// <summary>
        /// Enabled when IndividualProfileItems has an item marked individual, BusinessProfileItems
        /// one marked business, PreparerProfileItems one marked preparer, or ProfileItems one
        /// marked either. The lists are checked in that order, and a later list is read only when
        /// no earlier list has a marked item. Enumerable.Any throws on null, so every list this
        /// reaches must already be set.
        /// </summary>
        private bool ContinueButtonCanExecute(object obj)
        {
            if(!IndividualProfileItems.Any(i=>i.IsIndividual)) 
            {
                if(!BusinessProfileItems.Any(b => b.IsBusiness))
                {
                    if (!PreparerProfileItems.Any(p => p.IsPreparer))
                    {
                         return ProfileItems.Any(bi => bi.IsBusiness || bi.IsIndividual);
                    }
                }
            }
            return true;
        }

        private IEnumerable<ProfileModel> _individualProfileItems;
        public IEnumerable<ProfileModel> IndividualProfileItems
        {
            get { return _individualProfileItems; }
            set
            {
                _individualProfileItems = value;
                // Any property change on an item, not only its flags, re-evaluates
                // ContinueButtonCanExecute.
                _individualProfileItems.ForEach(i => i.PropertyChanged += (s, e)=> ContinueButtonCommand.RaiseCanExecuteChanged()); 
            }
        }

        private IEnumerable<ProfileModel> _businessProfileItems;
        public IEnumerable<ProfileModel> BusinessProfileItems
        {
            get { return _businessProfileItems; }
            set
            {
                _businessProfileItems = value;
                _businessProfileItems.ForEach(i => i.PropertyChanged += (s, e) => ContinueButtonCommand.RaiseCanExecuteChanged());
            }
        }

        private IEnumerable<ProfileModel> _preparerProfileItems;
        public IEnumerable<ProfileModel> PreparerProfileItems
        {
            get { return _preparerProfileItems; }
            set
            {
                _preparerProfileItems = value;
                _preparerProfileItems.ForEach(p => p.PropertyChanged += (s, e) => ContinueButtonCommand.RaiseCanExecuteChanged());
            }
        }

        private IEnumerable<ProfileModel> _profileItems;
        public IEnumerable<ProfileModel> ProfileItems
        {
            get { return _profileItems; }
            set
            {
                _profileItems = value;
                _profileItems.ForEach(i => i.PropertyChanged += (s, e) => ContinueButtonCommand.RaiseCanExecuteChanged());
            }
        }
         
        /// <summary>
        /// Each column list names the metadata keys shown on one tab. The dialog binds each column
        /// to ProfileData plus the key name and takes its header from MetadataImportHelper.
        /// </summary>
        public IEnumerable<MetadataKey> IndividualColumns { get; set; }

        public IEnumerable<MetadataKey> BusinessColumns { get; set; }

        public IEnumerable<MetadataKey> PreparerColumns { get; set; }

        public IEnumerable<MetadataKey> IndividualOrBusinessColumns { get; set; }
        public event EventHandler<EventArgs> CloseRequest;
        public Prism.Commands.DelegateCommand<object> ContinueButtonCommand { get; set; }
    }
}
