/*
 * Holds the printable copies of one named package for one user. LoadPackage gets the copy
 * repository from the provider and wraps each stored copy in a copy view model. That view model
 * gets feature flags from the preferences and the printers filtered for that copy. Selecting a
 * copy loads its template tree the first time it is selected. Reset methods write the provider's
 * default copy through the repository into the copy view model. Each copy's change notice is
 * passed on as the package's HasChanges. Dispose unsubscribes from the copies and disposes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    public class PrintPacketsPackageViewModel : BasePackageViewModel<PrintPacketsCopyViewModel, PrintPacketsTreeItemViewModel>
    {
        private IPacketsPrintCopyProvider _copyProvider;
        private IPacketItemsExtractor _itemsExtractor;
        private IEnumerable<IPrintDevice> _printers;
        private IPrintDevice _defaultPrinter;
        private string _userName;

        /// <summary>
        /// Computed on every read, so it is true as soon as any one copy has unsaved changes. It is
        /// false when there are no copies.
        /// </summary>
        public bool HasChanges
        {
            get { return _copyItems.Any(n => n.HasChanges); }
        }

        public string UserName => _userName;

        public PrintPacketsPackageViewModel(
            IEnumerable<IPrintDevice> printers,
            IPrintDevice defaultPrinter,
            string packageName,
            IPacketsPrintCopyProvider copyProvider,
            IPacketItemsExtractor itemsExtractor,
            PrintPreferencesItem preferences,
            string userName)
        {
            _printers = printers;
            _defaultPrinter = defaultPrinter;
            Name = packageName;
            _copyProvider = copyProvider;
            _itemsExtractor = itemsExtractor;
            _preferences = preferences;
            _userName = userName;
            _copyItems = new System.Collections.ObjectModel.ObservableCollection<PrintPacketsCopyViewModel>();
            // The copy list starts empty. It is filled only when LoadPackage runs.
            IsLoaded = false;
        }

        /// <summary>
        /// Only "HasChanges" notices from a copy are passed on, so bindings read the package's
        /// HasChanges again. Other property changes on a copy are ignored here.
        /// </summary>
        private void OnCopyItemsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasChanges"))
            {
                NotifyPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Call once after construction: each call adds one view model per stored copy to the list
        /// without clearing it first.
        /// </summary>
        public void LoadPackage()
        {
            _printCopyRepository = _copyProvider.LoadOrCreateCopyRepository(Name, _userName);
            // With no default printer, an empty display name is passed to each copy.
            var defaultPrinter = _defaultPrinter != null ? _defaultPrinter.DisplayName : string.Empty;
            foreach (var printCopyItem in _printCopyRepository.PrintCopyItems)
            {
                var isWatermarkSupported = Preferences.IsWatermarkSupported(printCopyItem.Name);
                var isStapleSupported = Preferences.IsStapleSupported(printCopyItem.Name);
                var isDuplexingSupported = Preferences.IsDuplexingSupported(printCopyItem.Name);
                var printCopyItemModel = new PrintPacketsCopyViewModel(printCopyItem, GetCopyHeader(printCopyItem.Name),
                    isDuplexingSupported,
                    isStapleSupported,
                    isWatermarkSupported,
                    FilterPrintDevices(_printers, printCopyItem.Name),
                    defaultPrinter, Preferences.IsClientPortalFeatureOn);

                // This subscription is removed again in Dispose.
                printCopyItemModel.PropertyChanged += OnCopyItemsPropertyChanged;

                _copyItems.Add(printCopyItemModel);
            }

            // The first copy is selected, or null if the repository has no copies.
            SelectedCopyItem = _copyItems.FirstOrDefault();
            IsLoaded = true;
        }

        protected override void UpdateSelectedCopy(PrintPacketsCopyViewModel copy)
        {
            base.UpdateSelectedCopy(copy);

            // The selected copy is read only after the base update has run. The template tree is
            // built only while the copy reports it is not loaded, so selecting the same copy again
            // keeps the tree it already has.
            if (_selectedCopyItem.IsLoaded == false)
            {
                // The extracted template items become the children of a root node named "Root".
                var copyItems = new PrintPacketsTreeItemViewModel(_itemsExtractor.GetTemplateItems(Name, _selectedCopyItem.CopyName))
                {
                    Name = "Root"
                };

                _selectedCopyItem.LoadCopyItems(copyItems);
            }
        }

        public void ResetCopyToDefault(string copyName)
        {
            // The name is matched without regard to case, and only the first match is reset. An
            // unknown name does nothing.
            var copyItem = CopyItems.FirstOrDefault(c => c.CopyName.EqualsIgnoreCase(copyName));
            if (copyItem != null)
            {
                ResetCopyToDefault(copyItem);
            }
        }

        public void ResetAllCopiesToDefault()
        {
            CopyItems.ForEach(ResetCopyToDefault);
        }

        private void ResetCopyToDefault(PrintPacketsCopyViewModel copy)
        {
            // If the provider has no default for this copy, the copy is left as it is. Otherwise
            // the repository applies the default, and the result it returns is pushed into the
            // view model.
            var defaultCopy = _copyProvider.GetDefaultCopyItem(copy.CopyItem.Name);
            if (defaultCopy != null)
            {
                var updatedCopy = PrintCopyRepository.Update(copy.CopyItem, defaultCopy);
                copy.ResetToDefaults(updatedCopy);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                // Each handler is removed before its copy is disposed, so disposed copies no
                // longer raise events into this package.
                _copyItems.ForEach(c =>
                {
                    c.PropertyChanged -= OnCopyItemsPropertyChanged;
                    c.Dispose();
                });

                _copyItems.Clear();
                _copyItems = null;
                _copyProvider = null;
                _itemsExtractor = null;
                _printers = null;
                _defaultPrinter = null;
            }

            // The base dispose runs on every call, whether or not this class did its own cleanup.
            base.Dispose(disposing);
        }

    }
}
